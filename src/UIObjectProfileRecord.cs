/// <summary>
/// Profile widget of the lobby bars: flag, nickname and photo from UIObjectProfileBase. The
/// currency bars (UIObjectProfile, UIObjectProfileOffline) build on it.
/// </summary>
public class UIObjectProfileRecord : UIObjectProfileBase
{
}
