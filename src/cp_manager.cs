/*
 * Polls a campaign server for cross-promotion entries and builds a list of sprite-and-link pairs
 * that GetCpData picks from at random. init takes a MonoBehaviour to host coroutines and starts a
 * watchdog. The watchdog launches a fetch every 30 seconds until a fetch reports no campaign or
 * receives every image. Each fetch replaces _visual_data with a new list and requests one image
 * per campaign; an entry is added when its sprite arrives and it has a link. Callbacks from an
 * older fetch are dropped by comparing the list they captured with the current one.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class cp_manager
{
    public static cp_manager Instance  = new cp_manager();
    private System.Collections.Generic.List < cp_visual_data > _visual_data;
    public class cp_visual_data
    {
        public Sprite noraml_sprite { get; set; }
        public string link { get; set; }
        public bool isReady()
        {
            return   !string.IsNullOrEmpty(link) && noraml_sprite != null ;
        }
    }
    public cp_manager()
    {

    }
    public cp_visual_data GetCpData()
    {
        if (hasVisualData())
        {
            // Range with int bounds excludes the upper bound, so ind is in 0..Count-1; with 3
            // entries it picks 0, 1 or 2.
            int ind = UnityEngine.Random.Range(0, _visual_data.Count);
            return _visual_data[ind];

        }
        return null;
    }
    private bool hasVisualData()
    {
        return _visual_data != null && _visual_data.Count>0;
    }
    
    private static string _HOST_NAME { get { return generated_coreReskinData.CPHostName; } }
    private const string _GET_CAMPAIGN = "get_campaign";
    private const string _GET_IMAGE = "get_image";

    private const int _TRY_GET_CAMPAIGN_EVERY_SEC = 30;
    /// <summary>
    /// Stays -1 on platforms the switch does not list, and is sent as the platform_id query value.
    /// </summary>
    private int _PLATFORM_ID = -1;
    private bool _watchdog_enable = true;
    public void init(MonoBehaviour mb)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor: _PLATFORM_ID = 0; break ;
            case RuntimePlatform.OSXPlayer: _PLATFORM_ID = 1; break ;
            case RuntimePlatform.WindowsPlayer: _PLATFORM_ID = 2; break ;
            case RuntimePlatform.OSXDashboardPlayer: _PLATFORM_ID = 4; break ;
            case RuntimePlatform.WindowsEditor: _PLATFORM_ID = 6; break ;
            case RuntimePlatform.IPhonePlayer: _PLATFORM_ID = 7; break ;
            case RuntimePlatform.Android: _PLATFORM_ID = 10; break ;
            case RuntimePlatform.LinuxPlayer: _PLATFORM_ID = 13; break ;
            case RuntimePlatform.LinuxEditor: _PLATFORM_ID = 14; break ;
            case RuntimePlatform.WebGLPlayer: _PLATFORM_ID = 15; break ;
            case RuntimePlatform.TizenPlayer: _PLATFORM_ID = 21; break ;
            case RuntimePlatform.PSP2: _PLATFORM_ID = 22; break ;
            case RuntimePlatform.PS4: _PLATFORM_ID = 23; break ;
            case RuntimePlatform.PSM: _PLATFORM_ID = 24; break ;
            case RuntimePlatform.XboxOne: _PLATFORM_ID = 25; break ;
            case RuntimePlatform.SamsungTVPlayer: _PLATFORM_ID = 26; break ;
            case RuntimePlatform.WiiU: _PLATFORM_ID = 27; break ;
            case RuntimePlatform.tvOS: _PLATFORM_ID = 28; break ;

        }
        // With ads removed no watchdog starts, so _visual_data stays null and GetCpData returns
        // null.
        if(!user_data.Instance .isRemovedAds())
            mb.StartCoroutine(tryGetcampaignWatchDog(mb));
               
    }
    IEnumerator tryGetcampaignWatchDog(MonoBehaviour mb)
    {
        while(_watchdog_enable)
        {
            // A new fetch starts every period whether or not the previous one has finished; the
            // loop checks _watchdog_enable only between waits.
            startTryGetcampaign(mb);
            yield return new WaitForSeconds(_TRY_GET_CAMPAIGN_EVERY_SEC);
        }
    }
    void startTryGetcampaign(MonoBehaviour mb)
    {

        mb.StartCoroutine(tryGetcampaign(mb));
    }
    bool checkIfAllReqSuc(int req_supposed)
    {
        if( req_supposed < _requested_suc_number )
        {
            Debug.Log("ERROR checkIfAllReqSuc: there is too mant requsts, it can be bug in watchdog!! req_supposed:" + req_supposed + "actualy has:" + _requested_suc_number);
        }
        // Returns true once the success count reaches the expected count; a count above it is
        // logged but still counts as done.
        return req_supposed <= _requested_suc_number;
    }
    int _requested_suc_number;
    IEnumerator tryGetcampaign(MonoBehaviour mb)
    {
        string url = string.Format("{0}/{1}?app_id={2}&game_factory={3}&platform_id={4}&user_id={5}", _HOST_NAME, _GET_CAMPAIGN, Application.bundleIdentifier, generated_coreReskinData.CPGameFactory, _PLATFORM_ID, SystemInfo.deviceUniqueIdentifier);
        WWW www = new WWW(url);
        yield return www;
        // A network or JSON failure ends only this fetch; the watchdog stays enabled and retries
        // after the next wait.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("ERROR tryGetcampaign: " + www.error);
            yield break;
        }
        cp_campaign_data cp_campaign_data = new cp_campaign_data();
        bool valid = true;
        try
        {
            cp_campaign_data = JsonUtility.FromJson<cp_campaign_data>(www.text);
        }
        catch(System.Exception)
        {
            valid = false;
            Debug.Log("ERROR tryGetcampaign: json not valid :"+www.text);
        }

        if (!valid)
        {
            yield break;
        }

        if(!cp_campaign_data.has_campaign)
        {
            Debug.Log("no campaign is running");
            _watchdog_enable = false;
            yield break;
        }
        // Replacing the list here empties what GetCpData sees until this fetch's first sprite
        // arrives, and the count restarts at zero for the same fetch.
        _visual_data = new System.Collections.Generic.List < cp_visual_data >(cp_campaign_data.campaigns.Length);
        System.Collections.Generic.List < cp_visual_data > fetch_visual_data = _visual_data;
        _requested_suc_number = 0;
        for (int i=0;i< cp_campaign_data.campaigns.Length;i++)
        {
            cp_visual_data visual_data = new cp_visual_data();
            visual_data.link = cp_campaign_data.campaigns[i].link;

            int noraml_image_id = cp_campaign_data.campaigns[i].normal_image_id;
            // These locals and the entry are declared inside the loop body, so each callback
            // captures its own campaign's expected size and entry rather than the last
            // iteration's.
            int normal_image_width = cp_campaign_data.campaigns[i].noraml_width;
            int normal_image_height = cp_campaign_data.campaigns[i].noraml_height;
            string noraml_image_url = string.Format("{0}/{1}?image_id={2}", _HOST_NAME, _GET_IMAGE, noraml_image_id);
            // Compares the loaded texture with the width and height the campaign declared and logs
            // both pairs on a mismatch; it is handed to the sprite loader together with the error
            // handler.
            System.Func<Sprite,bool> validate_texture = (s) =>
            {
                bool is_valid = true;
                is_valid = is_valid && s.texture.width == normal_image_width;
                is_valid = is_valid && s.texture.height == normal_image_height;

                
                if (!is_valid)
                {
                    Debug.Log("ERROR validations texture.width: " + s.texture.width + "normal_image_width" + normal_image_width + "texture.height" +
                    s.texture.height + "normal_image_height" + normal_image_height);
                }
                return is_valid;
            };


            System.Action<string> error_handler = (s) => 
            {
                Debug.Log("ERROR tryGetcampaign try get images: " + s);
            };

            SpriteProvider.getFromUrlWithCacheStartegy(mb, noraml_image_url, (sprite) =>
            {
                if (_visual_data != fetch_visual_data)
                {
                    return; // a later fetch has started over with its own list and count
                }
                visual_data.noraml_sprite = sprite;
                _requested_suc_number++;

                const int CHECK_EVERY_IMAGE_SET = 1;
            //check if all request are coming
            int req_supposed = cp_campaign_data.campaigns.Length * CHECK_EVERY_IMAGE_SET;
                if (checkIfAllReqSuc(req_supposed))
                {
                    _watchdog_enable = false;
                }

                if (visual_data.isReady())
                {
                    _visual_data.Add(visual_data);
                }
            }, error_handler , validate_texture);
        }
        yield break;
    }








    /// <summary>
    /// JsonUtility fills fields by name, so these field names must match the keys in the server's
    /// JSON, spelling included.
    /// </summary>
    [System.Serializable]
    class cp_single_campaign_data
    {
        public int normal_image_id;
        public int noraml_width;
        public int noraml_height;
        public  string link;
    }
    [System.Serializable]
    class cp_campaign_data
    {
        public bool has_campaign;
        public cp_single_campaign_data[] campaigns;
    }
}
