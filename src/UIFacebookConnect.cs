/// <summary>
/// Window that resets IsFinished to false when created and calls RefreshState each time it is
/// shown.
/// </summary>
public class UIFacebookConnect : UIWindow
{
	
	public bool IsFinished { get; set; }
	
	public override void OnCreate()
	{
		base.OnCreate();
		this.IsFinished = false;
	}
	
	public override void OnShow()
	{
		base.OnShow();
		this.RefreshState();
	}
	
	public void RefreshState()
	{
	}
	
	public override void OnHide()
	{
		base.OnHide();
	}
}
