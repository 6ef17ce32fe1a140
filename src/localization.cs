/*
 * Picks one of three language packs at first use from the device language: Arabic or Russian when
 * the system reports them, English otherwise. It serves that pack's strings and font. Each pack
 * pairs a localized implementation, whose properties return fixed text, with a font name loaded
 * lazily from Resources. GetString maps an enum value to the matching property of the current
 * pack, so UI code asks by enum and never touches the language classes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class en_localized : localized
{
    /// <summary>
    /// Each property returns a fixed literal, so a new text is added here and in the other two
    /// classes and then mapped in GetString.
    /// </summary>
    public string START_MEMORY_GAME
    {
        get { return "Memory game"; }
    }

    public string START_EAZY
    {
        get { return "Easy"; }
    }

    public string START_HARD
    {
        get { return "Hard"; }
    }

    public string START_NORMAL
    {
        get { return "Normal"; }
    }
    public string GAME_YOU_WON
    {
        // Environment.NewLine splits the message over two lines of the label.
        get { return "You" + Environment.NewLine + "Won"; }
    }
    public string RATE_US_NEVER
    {
        get { return "Never"; }
    }
    public string RATE_US_LATER
    {
        get { return "Later"; }
    }
    public string RETE_US_HAVING_FUN
    {
        get { return "Having Fun?"; }
    }
    public string RETE_US
    {
        get { return "Please Rate Us"; }
    }
    public string RATE_NOW
    {
        get { return "Rate Now"; }
    }
    public string RATE_US_BTN_TOP
    {
        get { return "Enjoying The Game?"; }
    }
    public string RATE_US_BTN_BOTTOM
    {
        get { return "RATE US"; }
    }


    /// <summary>
    /// Formats the score as its plain decimal text, so 42 gives "42".
    /// </summary>
    public string get_GAME_SCORE_WITH_NO(int score)
    {
        return string.Format("{0}", score);
    }
}

public class ar_localized : localized
{
    /// <summary>
    /// Every Arabic string except the two rate-us button texts passes through ArabicFixer.Fix
    /// before it is returned, the score digits included.
    /// </summary>
    private string fix(string str)
    {
        return ArabicSupport.ArabicFixer.Fix(str);
    }
    public string get_GAME_SCORE_WITH_NO(int score)
    {
        // Concatenating with an empty string turns the number into text, so 7 becomes "7", before
        // it is fixed.
        return fix("" + score);
    }

    public string START_EAZY
    {
        get { return fix("إيزي"); }
    }

    public string START_HARD
    {
        get { return fix("الصعب"); }
    }
    public string START_NORMAL
    {
        get { return fix("عادي"); }
    }
    public string START_MEMORY_GAME
    {
        get { return fix("لعبة الذاكرة"); }
    }
    public string RATE_NOW
    {
        get { return fix("قيم الآن"); }
    }
    public string RATE_US_NEVER
    {
        get { return fix("أبدا"); }
    }
    public string RATE_US_LATER
    {
        get { return fix("فيما بعد"); }
    }
    public string GAME_YOU_WON
    {
        get { return fix("لقد" + Environment.NewLine + "فزت"); }
    }
    public string RETE_US_HAVING_FUN
    {
        get { return fix("استمتع؟"); }
    }
    public string RETE_US
    {
        get { return fix("يرجى معدل لنا"); }
    }
    public string RATE_US_BTN_TOP
    {
        get { return "Enjoying The Game?"; }
    }
    public string RATE_US_BTN_BOTTOM
    {
        get { return "RATE US"; }
    }
}



public class ru_localized : localized
{
    public string START_MEMORY_GAME
    {
        get { return "Карты памяти"; }
    }

    public string START_EAZY
    {
        get { return "легко"; }
    }

    public string START_HARD
    {
        get { return "Жесткий"; }
    }
    public string START_NORMAL
    {
        get { return "Нормальный"; }
    }
    public string GAME_YOU_WON
    {
        get { return "Вау"; }
    }
    public string RATE_US_NEVER
    {
        get { return "Никогда"; }
    }
    public string RATE_US_LATER
    {
        get { return "Позже"; }
    }
    public string RETE_US_HAVING_FUN
    {
        get { return "Веселиться?"; }
    }
    public string RETE_US
    {
        get { return "оцените нас"; }
    }
    public string RATE_NOW
    {
        get { return "Оценить сейчас"; }
    }
    public string RATE_US_BTN_TOP
    {
        get { return "Enjoying The Game?"; }
    }
    public string RATE_US_BTN_BOTTOM
    {
        get { return "RATE US"; }
    }

    public string get_GAME_SCORE_WITH_NO(int score)
    {
        return string.Format("{0}", score);
    }
}

public class localization
{

    /// <summary>
    /// Created eagerly with the class, so the language is fixed once from
    /// Application.systemLanguage and does not follow later changes to it.
    /// </summary>
    public static localization Instance = new localization();
    private Dictionary<SystemLanguage, LangPackage> _data;
    private SystemLanguage _current_lang;
    private localization()
    {
        _data = new Dictionary<SystemLanguage, LangPackage>();
        addLangs();
        // Any other system language falls back to English, which together with addLangs guarantees
        // _current_lang is always a key of _data.
        if (Application.systemLanguage == SystemLanguage.Arabic)
        {
            _current_lang = SystemLanguage.Arabic;
        }
        else
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            _current_lang = SystemLanguage.Russian;
        }
        else
        {
            _current_lang = SystemLanguage.English;
        }
    }
    void addLangs()
    {
        // Font names must match font assets under a Resources/Fonts folder, since GetFont loads
        // "Fonts/" plus this name.
        LangPackage lp_ar = new LangPackage();
        lp_ar.localized = new ar_localized();
        lp_ar.fontName = "Lalezar-Regular-ar";
        _data[SystemLanguage.Arabic] = lp_ar;


        LangPackage lp_en = new LangPackage();
        lp_en.localized = new en_localized();
        lp_en.fontName = "impactreg";
        _data[SystemLanguage.English] = lp_en;

        LangPackage lp_ru = new LangPackage();
        lp_ru.localized = new ru_localized();
        lp_ru.fontName = "Oswald-SemiBold";
        _data[SystemLanguage.Russian] = lp_ru;

    }

    /// <summary>
    /// Returns the pack object itself, so callers can read properties directly instead of through
    /// GetString.
    /// </summary>
    public localized Localized()
    {
        return _data[_current_lang].localized;
    }

    public Font GetFont()
    {
        return _data[_current_lang].GetFont();
    }

    class LangPackage
    {
        public localized localized;
        public string fontName;
        public Font _fnt;
        public LangPackage()
        {

        }
        /// <summary>
        /// The font is cached after the first successful load; if Resources.Load finds nothing,
        /// _fnt stays null and the next call tries again. English, for example, loads
        /// "Fonts/impactreg".
        /// </summary>
        public Font GetFont()
        {
            if (_fnt == null)
            {
                _fnt = Resources.Load<Font>("Fonts/" + fontName);
            }
            return _fnt;

        }
    }

    /// <summary>
    /// Reads through the singleton, and any enum value without a case here returns an empty string.
    /// RATE_PLS maps to the RETE_US property.
    /// </summary>
    public string GetString(localized_strings_enum str)
    {
        switch (str)
        {
            case localized_strings_enum.START_MEMORY_GAME: return Instance.Localized().START_MEMORY_GAME;
            case localized_strings_enum.START_EAZY: return Instance.Localized().START_EAZY;
            case localized_strings_enum.START_NORMAL: return Instance.Localized().START_NORMAL;
            case localized_strings_enum.START_HARD: return Instance.Localized().START_HARD;
            case localized_strings_enum.GAME_YOU_WON: return Instance.Localized().GAME_YOU_WON;
            case localized_strings_enum.RETE_US_HAVING_FUN: return Instance.Localized().RETE_US_HAVING_FUN;
            case localized_strings_enum.RATE_PLS: return Instance.Localized().RETE_US;
            case localized_strings_enum.RATE_NOW: return Instance.Localized().RATE_NOW;
            case localized_strings_enum.RATE_US_NEVER: return Instance.Localized().RATE_US_NEVER;
            case localized_strings_enum.RATE_US_LATER: return Instance.Localized().RATE_US_LATER;
            case localized_strings_enum.RATE_US_BTN_TOP: return Instance.Localized().RATE_US_BTN_TOP;
            case localized_strings_enum.RATE_US_BTN_BOTTOM: return Instance.Localized().RATE_US_BTN_BOTTOM;
        }
        return string.Empty;
    }

    /// <summary>
    /// localized_text stores one of these in a serialized field, and Unity saves enums by number,
    /// so renumbering changes which string existing components show.
    /// </summary>
    public enum localized_strings_enum
    {
        START_MEMORY_GAME = 0,
        START_EAZY = 1,
        START_NORMAL = 2,
        START_HARD = 3,
        GAME_YOU_WON = 4,
        RETE_US_HAVING_FUN = 5,
        RATE_PLS = 6,
        RATE_NOW = 7,
        RATE_US_NEVER = 8,
        RATE_US_LATER = 9,
        RATE_US_BTN_TOP = 10,
        RATE_US_BTN_BOTTOM = 11

    }
}
