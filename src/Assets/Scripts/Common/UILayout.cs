/// <summary>
/// Three UI layouts: two phone sides, PhoneLeft and PhoneRight, plus Tablet01.
/// </summary>
public enum UILayout
{
	PhoneLeft, PhoneRight, Tablet01
}
