/*
 * Collects rewards into a popup of eight slots and hands them to the HUD when the popup is
 * dismissed. The static AppendGold, AppendPetPoint and AppendItem calls fill slots in the order
 * entries first arrive, creating the window when no instance exists. ShowItems then shows only the
 * filled slots and pops the window up. OnBack plays the fly animations, credits gold and pet
 * points after a delay and closes the popup, and OnHide clears the collected state and runs the
 * callback given to ShowItems.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UINewItem : UIWindow
{
    private List<Transform> m_items = new List<Transform>();
    private List<Transform> m_froms = new List<Transform>();
    private Transform m_goldFrom = null;
    private Transform m_petFrom = null;
    private static UINewItem m_instance = null;

    private int m_addGold = 0;
    private int m_addPetPoint = 0;
	/// <summary>
	/// Item totals for the current showing; m_itemIndexMap records each item's slot, and m_froms
	/// gets that slot appended in the same call that first adds the item.
	/// </summary>
	private Dictionary<PurchasedItem, int > m_getItemMap =  new Dictionary<PurchasedItem, int>();
    private Dictionary<PurchasedItem, int > m_itemIndexMap =  new Dictionary<PurchasedItem, int>();
    /// <summary>
    /// Next unused slot in m_items; each new gold, pet-point or item entry takes the slot at this
    /// index and advances it, and ShowItems activates the slots below it.
    /// </summary>
    private int m_freeIndex = 0;
    private int m_goldIndex = 0;
    private int m_petPointIndex = 0;
    

    public override void OnCreate()
    {
        // Set before anything else, because the static Append and Show methods read m_instance
        // right after calling CreateWindow.
        m_instance = this;
        base.OnCreate();

        m_okBtn = GetChildComponent<UIButton>("OKBtn");
        AddChildComponentMouseClick("OKBtn", OnBack);

        // Slot transforms Item1 through Item8, in that order; every slot index in this class is a
        // position in this list.
        for (int i = 0; i < 8; i++)
        {
            m_items.Add(GetChildComponent<Transform>("Item" + (i + 1)));
        }

        if (Match3Application.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public void OnBack()
	{
        // Disabled so a second click cannot start the flights and the delayed credits again;
        // ShowItems enables it for the next showing.
        m_okBtn.isEnabled = false;
        // Totals are copied because the credit runs 0.5 s later, and OnHide sets the fields back
        // to zero when the window closes.
        int tempGold = m_addGold;
        int tempPet = m_addPetPoint;
        bool haveItem = m_getItemMap.Count > 0;

		// With items, closing waits for the item flight to finish plus 0.3 s; without items, the
		// close at the end fires after 1 s instead.
		if (m_getItemMap.Count > 0)
		{
			HudManager.Instance.PlayFlyItems(m_getItemMap.Keys.ToList(), m_froms, m_getItemMap.Values.ToList(), () => 
				{
					Timer.AddDelayFunc(0.3f, () => 
						{
							Match3Application.Singleton.mCurGameState.ClosePopUpWindow(true, false);
						});
				}
			);
		}
      
        HudManager.Instance.PlayFlyEffect(HudFlyEffect.Gold, m_goldFrom, m_addGold);
        HudManager.Instance.PlayFlyEffect(HudFlyEffect.PetPoint, m_petFrom, m_addPetPoint);
            
        Timer.AddDelayFunc(0.5f, () => 
		{
			LocalUser.Current.Coins = LocalUser.Current.Coins + tempGold;
			PetManager.Singleton.AddPetPoint(tempPet);
        });
        
        if(!haveItem)
            Timer.AddDelayFunc(1f, () => 
            {
                Match3Application.Singleton.mCurGameState.ClosePopUpWindow(true, false);
            });
	}

	public static void AppendGold(int goldNum)
	{
        if (m_instance == null)
        {
            UIWindowManager.Singleton.CreateWindow<UINewItem>();
		
        }

        // The balance is lowered by goldNum at once, while OnBack credits the running total once
        // after 0.5 s. Example: AppendGold(10) then AppendGold(5) deducts 10 and
        // then 5.
        LocalUser.Current.Coins = LocalUser.Current.Coins - goldNum;
        

        // Only the first positive amount claims a slot. Example: AppendGold(10), AppendItem(x, 2),
        // AppendPetPoint(3) give gold slot 0, the item slot 1, pet points slot 2, and leave
        // m_freeIndex at 3.
        if (m_instance.m_addGold == 0 && goldNum > 0)
        {
            m_instance.m_goldIndex = m_instance.m_freeIndex;
            m_instance.m_goldFrom = m_instance.m_items[m_instance.m_goldIndex];
            m_instance.m_freeIndex += 1;
        }
       
		m_instance.m_addGold += goldNum;
        // The slot is redrawn on every call, so its label shows the running total, for example x15
        // after adding 10 and then 5.
        UISprite moneySprite = m_instance.m_items[m_instance.m_goldIndex].GetComponent<UISprite>();
        UILabel buffTimeLabel = UIToolkits.FindComponent<UILabel>(moneySprite.transform, "BuffTime");
        UILabel numLabel = UIToolkits.FindComponent<UILabel>(moneySprite.transform, "ItemNum");
        if (buffTimeLabel != null)
                buffTimeLabel.gameObject.SetActive(false);
        moneySprite.spriteName = "BoxGold";
        numLabel.text = "x" + m_instance.m_addGold;
    }

    public static void AppendPetPoint(int petPointNum)
    {
        if (m_instance == null)
        {
            UIWindowManager.Singleton.CreateWindow<UINewItem>();

        }
        // Same rule as AppendGold: pet points are deducted by this call's amount
        // before OnBack credits the total after 0.5 s.
        PetManager.Singleton.AddPetPoint(-petPointNum);
        

        if (m_instance.m_addPetPoint == 0 && petPointNum > 0)
        {
            m_instance.m_petPointIndex = m_instance.m_freeIndex;
            m_instance.m_petFrom = m_instance.m_items[m_instance.m_petPointIndex];
            m_instance.m_freeIndex += 1;
        }

        m_instance.m_addPetPoint += petPointNum;
        UISprite moneySprite = m_instance.m_items[m_instance.m_petPointIndex].GetComponent<UISprite>();
        UILabel numLabel = UIToolkits.FindComponent<UILabel>(moneySprite.transform, "ItemNum");
        UILabel buffTimeLabel = UIToolkits.FindComponent<UILabel>(moneySprite.transform, "BuffTime");
        if (buffTimeLabel != null)
                buffTimeLabel.gameObject.SetActive(false);
        moneySprite.spriteName = "BoxPetPoint";
        numLabel.text = "x" + m_instance.m_addPetPoint;
    }

    public static void AppendItem(PurchasedItem item, int num, int timelimit = 0)
    {
        if (m_instance == null)
        {
            UIWindowManager.Singleton.CreateWindow<UINewItem>();

        }


        // A repeated item adds to its count and reuses its slot; only a new item advances
        // m_freeIndex.
        if (m_instance.m_getItemMap.ContainsKey(item))
        {
           
            m_instance.m_getItemMap[item] += num;
           
        }
        else
        {
         
            m_instance.m_getItemMap.Add(item, num);
            m_instance.m_itemIndexMap.Add(item, m_instance.m_freeIndex);
            m_instance.m_froms.Add(m_instance.m_items[m_instance.m_freeIndex]);
            m_instance.m_freeIndex += 1;
        }


        UISprite moneySprite = m_instance.m_items[m_instance.m_itemIndexMap[item]].GetComponent<UISprite>();
        UILabel buffTimeLabel = UIToolkits.FindComponent<UILabel>(moneySprite.transform, "BuffTime");
        UILabel numLabel = UIToolkits.FindComponent<UILabel>(moneySprite.transform, "ItemNum");

        if (buffTimeLabel != null)
            buffTimeLabel.gameObject.SetActive(false);

        string extraInfo = String.Empty;


        // Infinite heart shows a duration. For example, AppendItem(Item_InfiniteHeart, 1, 24) sets
        // BuffTime to 24h and the count to x1; with no BuffTime label the count reads x1(24h).
        if (item == PurchasedItem.Item_InfiniteHeart)
        {
            if (buffTimeLabel != null)
            {
                buffTimeLabel.gameObject.SetActive(true);
                buffTimeLabel.text = timelimit + "h";
            }
            else
                extraInfo = "(" + timelimit + "h)";

            moneySprite.spriteName = "Item_InfiniteHeart_3";
        }
        else
        {
            // Other items use their enum name as the sprite name.
            moneySprite.spriteName = item.ToString();
        }

        numLabel.text = "x" + m_instance.m_getItemMap[item] + extraInfo;
    }

    public override void OnHide()
    {
        base.OnHide();
        // Clearing these lets the next Append calls start again from slot 0 with empty totals.
        m_instance.m_froms.Clear();
        m_instance.m_goldFrom = null;
        m_instance.m_petFrom = null;
		m_instance.m_itemIndexMap.Clear();
        m_instance.m_addGold = 0;
        m_instance.m_addPetPoint = 0;
		m_instance.m_freeIndex = 0;
        m_instance.m_getItemMap.Clear();

        // The callback is cleared after it runs, so it fires once for each ShowItems.
        if(m_callback != null)
        {
            m_callback();
        }

        m_callback = null;
    }

    private System.Action m_callback = null;

    private UIButton m_okBtn = null;

    public static void ShowItems(System.Action callback)
    {
        if (m_instance == null)
        {
            UIWindowManager.Singleton.CreateWindow<UINewItem>();

        }

        m_instance.m_callback = callback;


        // Only slots claimed since the last hide are shown; with m_freeIndex at 3, Item1 to Item3
        // are shown and the rest are hidden.
        for (int i = 0; i < 8; i++)
        {
            m_instance.m_items[i].gameObject.SetActive(i < m_instance.m_freeIndex);
        }

        m_instance.m_okBtn.isEnabled = true;

        Match3Application.Singleton.mCurGameState.PopUpWindow(m_instance);
      
	}
}
