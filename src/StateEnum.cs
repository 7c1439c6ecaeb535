/// <summary>
/// The application states. Main is the map state under its other name.
/// </summary>
public enum StateEnum
{
    Login,
    Game,
    Main = Login,
}
