/// <summary>
/// Seven locales from EN at 0 to ZH_HANT at 6, ordered differently from GameLanguage.
/// </summary>
public enum LocaleIndex {EN, DE, FR, JA, KO, ZH_HANS, ZH_HANT}
