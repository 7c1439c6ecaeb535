/*
 * Holds references to the sprites, transforms and game objects that draw one grid cell's layers,
 * from the tile background and cookie up to the portals, conveyor, flowers, bottle and ropes.
 * Other code assigns the public fields, and DestoryLayers tears them down. The teardown checks
 * each object it destroys against null, so a cell that created only some layers goes through the
 * same path.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridSprites
{
    public Transform trans;
    //4张tile单张背景
    public UISprite layer0;
    //cookie
    public UISprite layer1;
    public UISprite layerFlash;
    //除了嵌入型都显示，在cookie之上的元素，比如冰块，毛球，水果，mermaid，jam，Entrance，Exit
    public UISprite layer2;
    //4张tile system block的图片
    public Transform bigGrid;
    //楼层上贴的,表层贴的，比如mermaid chest
    public UISprite layer4;

    public UISprite layer5;
    public UISprite layer6;

    public GameObject portalFrom;
    public GameObject portalTo;
    //传送带
    public UISprite transporter;
    public GameObject fruitExit;

    public Transform chocoMachine;

    public UISprite flowerBg;

    public List<UISprite> flowerImgs;

    public UISprite bottleImg;

    public Transform bottle;
    /// <summary>
    /// Rope sprites keyed by direction, so there is at most one per TDirection value.
    /// </summary>
    public Dictionary<TDirection, UISprite> ropes;

    /// <summary>
    /// Calls GameObject.Destroy on each held object that is not null, and resets most of the fields
    /// so that a later call skips them. Unity carries out the destruction at the end of the current
    /// frame, not at once.
    /// </summary>
    public void DestoryLayers()
    {
        if(layer0 != null)
        {
            GameObject.Destroy(layer0.gameObject);
            layer0 = null;
        }
        if (layer1 != null)
        {
            GameObject.Destroy(layer1.gameObject);
            layer1 = null;
        }
        if (layer2 != null)
        {
            GameObject.Destroy(layer2.gameObject);
            layer2 = null;
        }
        if (bigGrid != null)
        {
            GameObject.Destroy(bigGrid.gameObject);
            bigGrid = null;
        }
        if (layer4 != null)
        {
            GameObject.Destroy(layer4.gameObject);
            layer4 = null;
        }
        if (layerFlash != null)
        {
            GameObject.Destroy(layerFlash.gameObject);
            layerFlash = null;
        }
        if (portalFrom != null)
        {
            // portalFrom is already a GameObject, so .gameObject returns the same object.
            GameObject.Destroy(portalFrom.gameObject);
            portalFrom = null;
        }
        if (portalTo != null)
        {
            GameObject.Destroy(portalTo.gameObject);
            portalTo = null;
        }
        if (layer5 != null)
        {
            GameObject.Destroy(layer5.gameObject);
        }
        if (layer6 != null)
        {
            GameObject.Destroy(layer6.gameObject);
        }
        if (transporter != null)
        {
            GameObject.Destroy(transporter.gameObject);
            transporter = null;
        }
        if (fruitExit != null)
        {
            GameObject.Destroy(fruitExit.gameObject);
            fruitExit = null;
        }
        if (chocoMachine != null)
        {
            GameObject.Destroy(chocoMachine.gameObject);
            chocoMachine = null;
        }
        if (flowerBg != null)
        {
            GameObject.Destroy(flowerBg.gameObject);
            flowerBg = null;
        }
        if (bottle != null)
        {
            GameObject.Destroy(bottle.gameObject);
            bottle = null;
        }
        if (ropes != null)
        {
            // Destroys every rope sprite in the dictionary; the dictionary itself stays assigned
            // with its entries.
            foreach(var kp in ropes)
            {
                // Object resolves to UnityEngine.Object here, because System is not imported.
                Object.DestroyObject(kp.Value.gameObject);
            }
        }
    }
}
