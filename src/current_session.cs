/*
 * Session-wide record of when an interstitial last showed, in local DateTime ticks; 0 until
 * SetInterShown is first called.
 */
using System;

public class current_session
{
    public static current_session Instance = new current_session();
    private long _last_inter_show = 0;

    public long GetLastInterShow()
    {
        return _last_inter_show;
    }

    public void SetInterShown()
    {
        _last_inter_show = DateTime.Now.Ticks;
    }
}
