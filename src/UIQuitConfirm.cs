using UnityEngine;

/// <summary>
/// Asks on the map whether to leave the game: OK quits, cancel closes the question.
/// </summary>
public class UIQuitConfirm : UIWindow
{
    public override void OnCreate()
    {
        AddChildComponentMouseClick("OkBtn", () => Application.Quit());
        AddChildComponentMouseClick("CancelBtn", () => LoginState.Instance.ClosePopUpWindow());
    }
}
