/*
 * Runs one-time startup from the first scene object that carries it: analytics identity and a
 * session event, ads unless removed, in-app purchasing, cross-promotion polling and the reskin
 * colors. A static flag makes later Awake calls, including copies in reloaded scenes, do nothing.
 * DontDestroyOnLoad keeps the first object alive, so the coroutines cp_manager starts on it keep
 * running.
 */
using UnityEngine;

using Firebase;
using Firebase.Analytics;

using UnityEngine.UI;

public class firebase_init : MonoBehaviour
{

    private static bool _is_started_once = false;
    private void Awake()
    {
        if (!_is_started_once)
        {
            DontDestroyOnLoad(transform.gameObject);
            _is_started_once = true;

            InitializeFirebase();
            // Ads are set up only while not removed; ShowInter and ShowBunner check the same flag
            // again later.
            if (!user_data.Instance.isRemovedAds())
            {
                abmob_manager.Instance.Init();
            }
            Purchaser.Instance.InitializePurchasing();
            // This object hosts the campaign polling coroutines, which depend on it staying alive
            // across scenes.
            cp_manager.Instance.init(this);
            updateReskinData();
        }
    }
    private void updateReskinData()
    {
        // Each color is parsed from its hex string only while the runtime value is still unset, so
        // a value assigned earlier is kept.
        Color ret;
        if (!RunTimeReskinData.MemmoryGameColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.MemmoryGameColor, out ret);
            RunTimeReskinData.MemmoryGameColor = ret;
        }
        if (!RunTimeReskinData.Level6BackCardColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.Level6BackCardColor, out ret);
            RunTimeReskinData.Level6BackCardColor = ret;
        }
        if (!RunTimeReskinData.Level12BackCardColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.Level12BackCardColor, out ret);
            RunTimeReskinData.Level12BackCardColor = ret;
        }
        if (!RunTimeReskinData.Level20BackCardColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.Level20BackCardColor, out ret);
            RunTimeReskinData.Level20BackCardColor = ret;
        }

        if (!RunTimeReskinData.ScoringColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.ScoringColor, out ret);
            RunTimeReskinData.ScoringColor = ret;
        }
        if (!RunTimeReskinData.WonTextColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.WonTextColor, out ret);
            RunTimeReskinData.WonTextColor = ret;
        }

        if (!RunTimeReskinData.EasyBtnColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.EasyBtnColor, out ret);
            RunTimeReskinData.EasyBtnColor = ret;
        }

        if (!RunTimeReskinData.MediumBtnColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.MediumBtnColor, out ret);
            RunTimeReskinData.MediumBtnColor = ret;
        }
        if (!RunTimeReskinData.HardBtnColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.HardBtnColor, out ret);
            RunTimeReskinData.HardBtnColor = ret;
        }
        if (!RunTimeReskinData.CardBackgroundColor.HasValue)
        {
            ColorUtility.TryParseHtmlString(generated_reskinData.CardBackgroundColor, out ret);
            RunTimeReskinData.CardBackgroundColor = ret;
        }


    }
    private void InitializeFirebase()
    {
        // The device identifier becomes the analytics user id, and the session event records the
        // system language as text, such as "English".
        FirebaseAnalytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
        FirebaseAnalytics.LogEvent("z_srt_session", "z_lan", Application.systemLanguage.ToString());
    }
}
