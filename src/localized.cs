/// <summary>
/// Contract for one language's UI strings: one property per fixed text, plus a method that builds
/// the score text from a number.
/// </summary>
public interface localized
{
    string START_MEMORY_GAME { get; }
    string START_EAZY { get; }
    string START_NORMAL { get; }
    string START_HARD { get; }
    string GAME_YOU_WON { get; }
    string RETE_US_HAVING_FUN { get; }
    string RETE_US { get; }
    string RATE_NOW { get; }
    string RATE_US_NEVER { get; }
    string RATE_US_LATER { get; }
    string RATE_US_BTN_TOP { get; }
    string RATE_US_BTN_BOTTOM { get; }
    string get_GAME_SCORE_WITH_NO(int score);
}
