/*
 * Window subclass whose creation does nothing beyond the UIWindow base.
 */
using UnityEngine;

 
public class UIPayType : UIWindow
{
    public UIPayType()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
    }
}
