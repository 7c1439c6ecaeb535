/*
 * Window whose NeedHelpBtn and TryAgainBtn clicks run NeedHelpFunc and RestartFunc, which callers
 * assign. If an action is left unset, its button does nothing.
 */
using System;
using UnityEngine;

public class UIFailedFTUE : UIWindow
{
	
	public Action RestartFunc;
	
	public Action NeedHelpFunc;
	
	public override void OnCreate()
	{
		base.OnCreate();
		base.AddChildComponentMouseClick("NeedHelpBtn", delegate()
		{
			if (this.NeedHelpFunc != null)
			{
				this.NeedHelpFunc();
			}
		});
		base.AddChildComponentMouseClick("TryAgainBtn", delegate()
		{
			if (this.RestartFunc != null)
			{
				this.RestartFunc();
			}
		});
	}
}
