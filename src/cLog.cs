/*
 * Shows the move history in a fixed row of labels and keeps a slider in step with which part is
 * shown. A slider value of 1 means the top of the list (m_scrollPos 0), and 0 means the last page.
 * clearLog must run before updateLog, because m_log starts out null.
 */
using UnityEngine;
using System.Collections.Generic;

public class cLog : MonoBehaviour
{
	public UILabel[] m_logLabels;
    public UISlider m_logSlider;

    List< string > m_log;
    int m_scrollPos = 0;
    /// <summary>
    /// Set just before the slider is moved from code, so that the next onSlider call is skipped
    /// instead of recomputing the scroll position from that value.
    /// </summary>
    bool m_ignoreOnSliderEvent = true;

    public void clearLog()
    {
        m_log = new List<string>();
        m_scrollPos = 0;
        m_logSlider.sliderValue = 1.0f;
        foreach( UILabel label in m_logLabels )
        {
            label.text = string.Empty;
        }
    }
    public void updateLog( cgSimpleMove move )
    {
        // Entries are numbered from 1 using the count before the add, e.g. "3. e2-e4" when two
        // entries already exist.
        string logEntry = (m_log.Count + 1 )+ ". " + cgGlobal.SquareNames[move.from] + "-" + cgGlobal.SquareNames[move.to];
        m_log.Add( logEntry );
        // Jumps to the last page so the newest entry shows in the bottom label, e.g. 12 entries
        // and 8 labels give a position of 4.
        m_scrollPos = m_log.Count - m_logLabels.Length;
        if( m_scrollPos < 0 ) m_scrollPos = 0;
        scrollLog( 0 );
    }
    void onScrollUp()
    {
        scrollLog( -1 );
    }
    void onScrollDown()
    {
        scrollLog( 1 );
    }
    void onSlider( float val )
    {
        if( m_ignoreOnSliderEvent )
        {
            m_ignoreOnSliderEvent = false;
            return;
        }
        // Maps the slider back to a position: with 12 entries and 8 labels, a value of 0.5 gives
        // floor(0.5*4) = 2.
        m_scrollPos = Mathf.FloorToInt( ( 1.0f - val ) * ( m_log.Count - m_logLabels.Length ) );
        if( m_scrollPos > ( m_log.Count - m_logLabels.Length ) ) m_scrollPos = ( m_log.Count - m_logLabels.Length );
        if( m_scrollPos < 0 ) m_scrollPos = 0;
        scrollLog( 0 );
    }

    void scrollLog( int dir )
    {
        if( dir < 0 )
        {
            m_scrollPos += dir;
            if( m_scrollPos < 0 ) m_scrollPos = 0;
        }
        else if( dir > 0 )
        { 
            int diff = ( m_log.Count - m_logLabels.Length ); // need to scroll?
            if( diff > 0 )
            {
                m_scrollPos += dir;
                if( m_scrollPos > ( diff ) ) m_scrollPos = diff;
            }
        }
        m_ignoreOnSliderEvent = true;
        // Max(1, …) avoids dividing by zero when every entry fits, which leaves the slider at 1.
        float val = 1.0f - ( (float)m_scrollPos / Mathf.Max( 1, m_log.Count - m_logLabels.Length ) );
        if( val < 0 ) val = 0;
        else if( val > 1.0f ) val = 1.0f;
        m_logSlider.sliderValue = val;
        printLog();
    }
    void printLog()
    {
        // An empty log leaves the labels untouched, since clearLog already blanked them.
        if( m_log.Count == 0 ) return;
        for( int i = 0; i < m_logLabels.Length; ++i )
        {
            int index = m_scrollPos + i;
            if( index < m_log.Count )
            {
                m_logLabels[i].text = m_log[index];
            }
            else
            {
                m_logLabels[i].text = string.Empty;
            }
        }
    }
}
