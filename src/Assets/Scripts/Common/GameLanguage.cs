/// <summary>
/// Ten languages with explicit values from English 0 to Portuguese 9, both Chinese scripts
/// included.
/// </summary>
public enum GameLanguage {
        English = 0,
        Japanese = 1,
        zh_Hant = 2,
        zh_Hans = 3,
        Korean = 4,
        French = 5,
        German = 6,
        Italian = 7,
        Spanish = 8,
        Portuguese=9
	};
