/// <summary>
/// The missions.
/// </summary>
public class UIMission : UIWindow
{
}
