/// <summary>
/// A dark full-screen mask under a pop-up; UIStageInfo hides it when it goes.
/// </summary>
public class UIMask : UIWindow
{
}
