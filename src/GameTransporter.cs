/*
 * Builds the scene objects for the playing stage's portals and transporter belts, read from
 * GameLogic.Singleton.PlayingStageData. The constructor finds template GameObjects by name,
 * InitLogic resets their scale and calls Clear, and GeneratePortalGameObject clones the templates.
 * It creates start and end effects for paired portals, one belt sprite per transporter cell
 * through GeneratePortalLine or GeneratePortalCorner, and edge pieces on cells where only one
 * neighbouring link is adjacent. It then walks each chain to set bProcessed. Belt FramedSprites
 * are kept per cell for SetFramedLoop and edge pieces in a list; Clear empties both and must run
 * before generating again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTransporter
{
    private GameLogic m_gameLogic;
    /// <summary>
    /// Per-cell holders indexed [x, y]; the portal code tolerates null cells, the belt methods
    /// expect a holder at every transporter cell.
    /// </summary>
    private GridSprites[,] m_gridBackImage;
    private GameObject m_gridInstance;

    /// <summary>
    /// Ani1 is cloned for straight belt cells, Ani2 for corners; both stay hidden except while
    /// GeneratePortalGameObject clones them.
    /// </summary>
    private GameObject m_TransPorterAni1;
    private GameObject m_TransPorterAni2;

    private GameObject m_transporterBottom;
    private GameObject m_transporterTop;
    private GameObject m_transporterLeft;
    private GameObject m_transporterRight;
    /// <summary>
    /// Every edge piece cloned by the GeneratePortalSide methods, kept so Clear can destroy them.
    /// </summary>
    private List<GameObject> m_transporterSides = new List<GameObject>();
    /// <summary>
    /// Dictionary.Add throws on a key already present, so generating twice without Clear fails at
    /// the first repeated cell.
    /// </summary>
    private Dictionary<Position, FramedSprite> m_transporterFramed = new Dictionary<Position, FramedSprite>();

    /// <summary>
    /// GameObject.Find returns only active objects and null when none matches, so all six templates
    /// must exist and be active here, or the SetActive calls below throw.
    /// </summary>
    public GameTransporter(GridSprites[,] gridBackImage, GameObject gridInstance)
    {
		m_gameLogic = GameLogic.Singleton;
		m_gridInstance = gridInstance;
		m_gridBackImage = gridBackImage;

		m_TransPorterAni1 = GameObject.Find("TransporterAnim1");
		m_TransPorterAni2 = GameObject.Find("TransporterAnim2");
		m_TransPorterAni1.gameObject.SetActive(false);
		m_TransPorterAni2.gameObject.SetActive(false);

		m_transporterBottom = GameObject.Find("TransporterBottom");
		m_transporterTop = GameObject.Find("TransporterTop");
		m_transporterLeft = GameObject.Find("TransporterLeft");
		m_transporterRight = GameObject.Find("TransporterRight");
	}

	/// <summary>
	/// Clones copy their template's localScale, so resetting every template to 1 fixes the scale of
	/// everything generated afterwards.
	/// </summary>
	public void InitLogic()
	{
		m_TransPorterAni1.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		m_TransPorterAni2.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		m_transporterBottom.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		m_transporterTop.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		m_transporterLeft.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		m_transporterRight.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

		this.Clear();
	}

	#region GenerateTransporter
	/// <summary>
	/// The list is cleared after destroying its objects so it never holds destroyed entries.
	/// </summary>
	public void Clear()
	{
		m_transporterFramed.Clear();
		for (int i = 0; i < m_transporterSides.Count; i++)
			GameObject.DestroyObject(m_transporterSides[i]);

		m_transporterSides.Clear();
	}
	/// <summary>
	/// With loop true, each belt cell whose key pos.ToInt() is in TransporterFromMap animates
	/// unless that link's bStoped is set; with loop false each such cell stops. Cells without an
	/// entry keep their bLoop.
	/// </summary>
	public void SetFramedLoop(bool loop)
	{
		foreach(Position pos in m_transporterFramed.Keys)
		{
			Portal portal;
			if (GameLogic.Singleton.PlayingStageData.TransporterFromMap.TryGetValue(pos.ToInt(), out portal))
			{
				if (loop)
					m_transporterFramed[pos].bLoop = !portal.bStoped;
				else
					m_transporterFramed[pos].bLoop = loop;
			}
		}

	}
	/// <summary>
	/// Returns true only when at least one belt cell was built, so a stage with paired portals
	/// alone returns false.
	/// </summary>
	public bool GeneratePortalGameObject()
	{
		bool bregened = false;
        StageData stageData = GameLogic.Singleton.PlayingStageData;
        if (stageData.PortalToMap.Count > 0 || stageData.TransporterToMap.Count > 0)
        {
            Object objPortalStart = Resources.Load("Effects/PortalStart");
            Object objPortalEnd = Resources.Load("Effects/PortalEnd");

            // A clone of an inactive object starts inactive, so the templates are switched on
            // before any belt is cloned, and hidden again after.
            m_TransPorterAni1.gameObject.SetActive(true);
            m_TransPorterAni2.gameObject.SetActive(true);

            // Only Pair portals get effects: the start effect sits 50 units below the from cell,
            // the end effect 70 units above the to cell, both parented beside the grid; a cell
            // without a holder gets none.
            foreach (KeyValuePair<int, Portal> portals in stageData.PortalToMap)
            {
                if (portals.Value.flag == PortalTransportFlag.Pair)
                {				
					GridSprites backTile = m_gridBackImage[portals.Value.from.x,portals.Value.from.y];
					if (backTile != null)
					{
						backTile.portalFrom = Object.Instantiate(objPortalStart) as GameObject;
						backTile.portalFrom.transform.parent = m_gridInstance.transform.parent;
						backTile.portalFrom.transform.localPosition = new Vector3(GameLogic.GetXPos(portals.Value.from.x),-GameLogic.GetYPos(portals.Value.from.x,portals.Value.from.y) - 50f,0.0f);
						backTile.portalFrom.transform.localScale = new Vector3(1f,1f,1f);
					}
				
					backTile = m_gridBackImage[portals.Value.to.x,portals.Value.to.y];
					if (backTile != null)
					{
						backTile.portalTo = Object.Instantiate(objPortalEnd) as GameObject;
						backTile.portalTo.transform.parent = m_gridInstance.transform.parent;
						backTile.portalTo.transform.localPosition = new Vector3(GameLogic.GetXPos(portals.Value.to.x),-GameLogic.GetYPos(portals.Value.to.x,portals.Value.to.y) + 70f,0.0f);
						backTile.portalTo.transform.localScale = new Vector3(1f,1f,1f);
					}
                }
            }

            // groupId rises each time a link leads back into a cell collected in
            // FromPositionManual.
            List<Position> FromPositionManual = new List<Position>();
            int groupId = 1;
            foreach (KeyValuePair<int, Portal> transporter in stageData.TransporterFromMap)
            {
				// MAP HAS A TRANSPORTION
                if (transporter.Value.flag > PortalTransportFlag.Pair)
                {
                    Position curTransporterFrom = transporter.Value.from;
                    Position curTransporterTo = transporter.Value.to;

                    Portal prevTransporter;
                    // The previous link is the one in TransporterToMap keyed by this cell. If none
                    // exists the whole loop stops, so cells not yet enumerated get no belt or edge
                    // pieces.
                    if (!stageData.TransporterToMap.TryGetValue(curTransporterFrom.ToInt(), out prevTransporter))
					{
						break;
					}
                    // Example: previous (2,3), current (3,3), next (3,4) differ in both x and y,
                    // giving a corner; with next (4,3) the rows match and a straight belt is
                    // drawn.
                    Position prevTransporterFrom = prevTransporter.from;
					
					// VERIFY IF THE TRANSPORTER GOES IN A LINE OR IN A CORNER
					if (prevTransporterFrom.x != curTransporterTo.x && prevTransporterFrom.y != curTransporterTo.y)
						GeneratePortalCorner(curTransporterFrom,prevTransporterFrom,curTransporterTo,groupId);
					else
						GeneratePortalLine(curTransporterFrom,prevTransporterFrom,curTransporterTo,groupId);

                    // An edge piece goes on the side opposite the one adjacent neighbour when the
                    // other link is not a grid neighbour: next cell at y + 1 with a non-adjacent
                    // previous cell adds a top piece. With both or neither adjacent, none is
                    // added; the bool only picks the arrow rotation, differently per side.
                    if (IsNearByBottom(curTransporterFrom, curTransporterTo) && !IsNearBy(curTransporterFrom, prevTransporterFrom))
						GeneratePortalSideTop(curTransporterFrom, true);
                    if (IsNearByBottom(curTransporterFrom, prevTransporterFrom) && !IsNearBy(curTransporterFrom, curTransporterTo))
						GeneratePortalSideTop(curTransporterFrom, false);

                    if (IsNearByTop(curTransporterFrom, curTransporterTo) && !IsNearBy(curTransporterFrom, prevTransporterFrom))
                        GeneratePortalSideBottom(curTransporterFrom, true);
                    if (IsNearByTop(curTransporterFrom, prevTransporterFrom) && !IsNearBy(curTransporterFrom, curTransporterTo))
                        GeneratePortalSideBottom(curTransporterFrom, false);

                    if (IsNearByRight(curTransporterFrom, curTransporterTo) && !IsNearBy(curTransporterFrom, prevTransporterFrom))
                        GeneratePortalSideLeft(curTransporterFrom,false);
                    if (IsNearByRight(curTransporterFrom, prevTransporterFrom) && !IsNearBy(curTransporterFrom, curTransporterTo))
                        GeneratePortalSideLeft(curTransporterFrom, true);

                    if (IsNearByLeft(curTransporterFrom, curTransporterTo) && !IsNearBy(curTransporterFrom, prevTransporterFrom))
                        GeneratePortalSideRight(curTransporterFrom, false);
                    if (IsNearByLeft(curTransporterFrom, prevTransporterFrom) && !IsNearBy(curTransporterFrom, curTransporterTo))
                        GeneratePortalSideRight(curTransporterFrom, true);
					bregened = true;
					
					// Example, enumerated in order: (0,0)→(1,0), (1,0)→(1,1), (1,1)→(0,1) add
					// their from cells; at (0,1)→(0,0) the target is listed, so groupId becomes 2
					// and the list restarts empty without the current cell.
					if (!FromPositionManual.Contains(curTransporterTo))
					{
                        FromPositionManual.Add(curTransporterFrom);
					}						
					else
					{
						groupId++;
						FromPositionManual.Clear();
					}
                }
            }

            // From each link, follows to-links: first to find an anchor, then setting bProcessed
            // on every link from the anchor until the one leading back to it. An already processed
            // link ends the walk; a missing link logs an error and stops.
            foreach (KeyValuePair<int, Portal> transporter in stageData.TransporterFromMap)
            {
                if (transporter.Value.flag > PortalTransportFlag.Pair)
				{
					int firstnodeid = transporter.Key;
					int cnodeid = transporter.Key;
					bool getback = false;
					float distime = 0.0f;
					while (true)
					{
						Portal tp;
                        if (!stageData.TransporterFromMap.TryGetValue(cnodeid, out tp))
						{
							Position pos = Position.CreatePosition(cnodeid);
							Debug.LogError("The PortalAuto breaks at " + pos.x + "," + pos.y);
							break;
						}
						if (tp.bProcessed)
							break;
						// Ring A→B→C→A started at A: phase one reaches C, whose target is A, and
						// moves to A; phase two marks A, B and C and stops at C.
						if (!getback)
						{
							if (tp.to.ToInt() == firstnodeid)
								getback = true;
							// A link from (1,0) to (3,0) differs by 2 in x, so (3,0) becomes the
							// anchor and marking starts there.
							if (Mathf.Abs(tp.from.x - tp.to.x) > 1 || Mathf.Abs(tp.from.y - tp.to.y) > 1)
							{
								firstnodeid = tp.to.ToInt();
								getback = true;
							}
						}
						else
						{
							tp.bProcessed = true;
							if (tp.to.ToInt() == firstnodeid)
							{
								getback = true;
								break;
							}
							distime += 0.6f;
						}
						cnodeid = tp.to.ToInt();
					}
				}
            }
            m_TransPorterAni1.gameObject.SetActive(false);
            m_TransPorterAni2.gameObject.SetActive(false);
		}
        return bregened;
    }

	/// <summary>
	/// Only orthogonal neighbours count: (2,2) and (2,3) are adjacent, (2,2) and (3,3) are not.
	/// </summary>
	private bool IsNearBy(Position pos1,Position pos2)
	{
		if (pos1.x == pos2.x && Mathf.Abs(pos1.y - pos2.y) == 1)
			return true;
		else if (pos1.y == pos2.y && Mathf.Abs(pos1.x - pos2.x) == 1)
			return true;
		return false;
	}
	/// <summary>
	/// Left means x - 1 in the same row.
	/// </summary>
	private bool IsNearByLeft(Position cur, Position left)
	{
		if (cur.y == left.y && cur.x == left.x + 1)
			return true;
		return false;
	}
	/// <summary>
	/// Right means x + 1 in the same row.
	/// </summary>
	private bool IsNearByRight(Position cur, Position right)
	{
		if (cur.y == right.y && cur.x == right.x - 1)
			return true;
		return false;
	}
	/// <summary>
	/// Top means y - 1 in the same column.
	/// </summary>
	private bool IsNearByTop(Position cur, Position top)
	{
		if (cur.x == top.x && cur.y == top.y + 1)
			return true;
		return false;
	}
	/// <summary>
	/// Bottom means y + 1 in the same column.
	/// </summary>
	private bool IsNearByBottom(Position cur, Position bottom)
	{
		if (cur.x == bottom.x && cur.y == bottom.y - 1)
			return true;
		return false;
	}

	/// <summary>
	/// Each side method clones its template under the same parent and scale at the cell's grid
	/// position, records it for Clear, and may rotate the child named Arrow; transform.Find returns
	/// null if no such child exists.
	/// </summary>
	private void GeneratePortalSideLeft(Position pos,bool reverseArrow)
	{
		GameObject go = Object.Instantiate(m_transporterLeft);
		go.name = "TransporterSideLeft_" + pos.x + "_" + pos.y;
		go.transform.parent = m_transporterLeft.transform.parent;
		go.transform.localScale = m_transporterLeft.transform.localScale;
		go.transform.localPosition =  new Vector3(GameLogic.GetXPos(pos.x),-GameLogic.GetYPos(pos.x,pos.y),0);

		m_transporterSides.Add(go);
		if (reverseArrow)
			go.transform.Find("Arrow").localRotation = Quaternion.Euler(0,0,270);
	}

	/// <summary>
	/// Reversed arrow turns -270 degrees here, against 270 on the left piece.
	/// </summary>
	private void GeneratePortalSideRight(Position pos,bool reverseArrow)
	{
		GameObject go = Object.Instantiate(m_transporterRight);
		go.name = "TransporterSideRight_" + pos.x + "_" + pos.y;
		go.transform.parent = m_transporterRight.transform.parent;
		go.transform.localScale = m_transporterRight.transform.localScale;
		go.transform.localPosition =  new Vector3(GameLogic.GetXPos(pos.x),-GameLogic.GetYPos(pos.x,pos.y),0);

		m_transporterSides.Add(go);
		if (reverseArrow)
			go.transform.Find("Arrow").localRotation = Quaternion.Euler(0,0,-270);
	}

	/// <summary>
	/// Reversed arrow turns 180 degrees.
	/// </summary>
	private void GeneratePortalSideTop(Position pos,bool reverseArrow)
	{
		GameObject go = Object.Instantiate(m_transporterTop);
		go.name = "TransporterSideTop_" + pos.x + "_" + pos.y;
		go.transform.parent = m_transporterTop.transform.parent;
		go.transform.localScale = m_transporterTop.transform.localScale;
		go.transform.localPosition =  new Vector3(GameLogic.GetXPos(pos.x),-GameLogic.GetYPos(pos.x,pos.y),0);

		m_transporterSides.Add(go);
		if (reverseArrow)
			go.transform.Find("Arrow").localRotation = Quaternion.Euler(0,0,180);
	}

	/// <summary>
	/// Reversed arrow also turns 180 degrees.
	/// </summary>
	private void GeneratePortalSideBottom(Position pos,bool reverseArrow)
	{
		GameObject go = Object.Instantiate(m_transporterBottom);
		go.name = "TransporterSideBottom_" + pos.x + "_" + pos.y;
		go.transform.parent = m_transporterBottom.transform.parent;
		go.transform.localScale = m_transporterBottom.transform.localScale;
		go.transform.localPosition =  new Vector3(GameLogic.GetXPos(pos.x),-GameLogic.GetYPos(pos.x,pos.y),0);

		m_transporterSides.Add(go);
		if (reverseArrow)
			go.transform.Find("Arrow").localRotation = Quaternion.Euler(0,0,180);
	}

	/// <summary>
	/// fromPos is the previous cell and toPos the next. Rotation and flip follow from where they
	/// lie; these tests are independent, so a later match overrides an earlier one. If either
	/// neighbour differs from currPos in both x and y, the straight Transportation1_ frames are
	/// used, rotated by the other neighbour.
	/// </summary>
	private void GeneratePortalCorner(Position currPos,Position fromPos,Position toPos,int groupId)
	{
		m_gridBackImage[currPos.x,currPos.y].transporter = Object.Instantiate(m_TransPorterAni2.gameObject).GetComponent<UISprite>();
		m_gridBackImage[currPos.x,currPos.y].transporter.name = "Transporter2_" + currPos.x + "_" + currPos.y;
		m_gridBackImage[currPos.x,currPos.y].transporter.transform.parent = m_TransPorterAni2.transform.parent;
		m_gridBackImage[currPos.x,currPos.y].transporter.transform.localScale = m_TransPorterAni2.transform.localScale;
		m_gridBackImage[currPos.x,currPos.y].transporter.transform.localPosition = new Vector3(GameLogic.GetXPos(currPos.x),-GameLogic.GetYPos(currPos.x,currPos.y), 0.0f);
		m_gridBackImage[currPos.x,currPos.y].transporter.depth = 1;

        FramedSprite framed2 = m_gridBackImage[currPos.x, currPos.y].transporter.GetComponent<FramedSprite>();
        
        framed2.prefix = "Transportation2_";
        framed2.defaultSprite = "Transportation2_4";

		m_transporterFramed.Add(currPos,framed2);

        // Example: next at column x + 1 and previous at row y + 1 rotates -270 degrees without
        // flipping.
        if (currPos.x + 1 == toPos.x && currPos.y + 1 == fromPos.y)
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-270);

		if (currPos.x + 1 == fromPos.x && currPos.y + 1 == toPos.y)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,0);
			m_gridBackImage[currPos.x,currPos.y].transporter.flip = UIBasicSprite.Flip.Horizontally;
		}

		if (currPos.x - 1 == fromPos.x && currPos.y + 1 == toPos.y)
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,0);

		if (currPos.x - 1 == toPos.x && currPos.y + 1 == fromPos.y)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-90);
			m_gridBackImage[currPos.x,currPos.y].transporter.flip = UIBasicSprite.Flip.Horizontally;
		}

		if (currPos.x - 1 == toPos.x && currPos.y - 1 == fromPos.y)
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-90);

		if (currPos.x - 1 == fromPos.x && currPos.y - 1 == toPos.y)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-180);
			m_gridBackImage[currPos.x,currPos.y].transporter.flip = UIBasicSprite.Flip.Horizontally;
		}

		if (currPos.x + 1 == fromPos.x && currPos.y - 1 == toPos.y)
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-180);

		if (currPos.x + 1 == toPos.x && currPos.y - 1 == fromPos.y)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-270);
			m_gridBackImage[currPos.x,currPos.y].transporter.flip = UIBasicSprite.Flip.Horizontally;
		}



		// Example: current (3,3), previous (1,5), next (4,3): the next cell is at x + 1, so
		// rotation is 0 degrees.
		if (currPos.x != fromPos.x && currPos.y != fromPos.y)
		{
            // LOGIC FOR AUTOROTATE IN CORNER
			framed2.transform.name = "Transporter1_" + currPos.x + "_" + currPos.y;
            framed2.prefix = "Transportation1_";

            framed2.defaultSprite = "Transportation1_4";


            if (toPos.x == currPos.x - 1)
			{
                m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, -180);
            }
            else if (toPos.x == currPos.x + 1)
			{
                m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (toPos.y == currPos.y + 1)
			{
                m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, -90);
            }
            else if (toPos.y == currPos.y - 1)
			{
                m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, -270);
            }
		}
		else
		{
			// Previous at x - 1 gives 0 degrees, previous at y + 1 gives -90.
			if (currPos.x != toPos.x && currPos.y != toPos.y)
			{
                // LOGIC FOR AUTOROTATE IN CORNER
				framed2.transform.name = "Transporter1_" + currPos.x + "_" + currPos.y;
                framed2.prefix = "Transportation1_";

                framed2.defaultSprite = "Transportation1_4";


                if (currPos.x == fromPos.x + 1)
				{
                    m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                else if (currPos.x == fromPos.x - 1)
				{
                    m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, -180);
                }
                else if (currPos.y == fromPos.y + 1)
				{
                    m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, -90);
                }
                else if (currPos.y == fromPos.y - 1)
				{
                    m_gridBackImage[currPos.x, currPos.y].transporter.transform.localEulerAngles = new Vector3(0, 0, -270);
                }
			}
		}
	}
	/// <summary>
	/// Keeps the template's frames. The first matching branch sets rotation, next-cell tests first:
	/// x + 1 gives 0, x - 1 gives -180, y - 1 gives -270, y + 1 gives -90, as in the corner code.
	/// Later tests decide only when the next cell is not one column or row away.
	/// </summary>
	private void GeneratePortalLine(Position currPos, Position fromPos, Position toPos, int groupId)
	{
		m_gridBackImage[currPos.x,currPos.y].transporter = Object.Instantiate(m_TransPorterAni1.gameObject).GetComponent<UISprite>();
		m_gridBackImage[currPos.x,currPos.y].transporter.name = "Transporter1_" + currPos.x + "_" + currPos.y;
		m_gridBackImage[currPos.x,currPos.y].transporter.transform.parent = m_TransPorterAni1.transform.parent;
		m_gridBackImage[currPos.x,currPos.y].transporter.transform.localScale = m_TransPorterAni1.transform.localScale;
		m_gridBackImage[currPos.x,currPos.y].transporter.transform.localPosition = new Vector3(GameLogic.GetXPos(currPos.x),-GameLogic.GetYPos(currPos.x,currPos.y), 0.0f);
		m_gridBackImage[currPos.x,currPos.y].transporter.depth = 1;

        FramedSprite framed = m_gridBackImage[currPos.x, currPos.y].transporter.GetComponent<FramedSprite>();

        m_transporterFramed.Add(currPos, framed);

        if (currPos.x == toPos.x - 1)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,0);
		}
		else if (currPos.x == toPos.x + 1)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-180);
		}
		else if (currPos.y == toPos.y + 1)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-270);
		}
		else if (currPos.y == toPos.y - 1)
		{
			m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-90);
		}		
		else if (currPos.x != fromPos.x && currPos.y != fromPos.y)
		{
			if (toPos.x == currPos.x + 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,0);
			}
			else if (toPos.x == currPos.x - 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-180);
			}
			else if (toPos.y == currPos.y + 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-90);
			}
			else if (toPos.y == currPos.y - 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-270);
			}
		}
		else if (currPos.x != toPos.x && currPos.y != toPos.y)
		{
			if (currPos.x == fromPos.x + 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,0);
			}
			else if (currPos.x == fromPos.x - 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-180);
			}
			else if (currPos.y == fromPos.y + 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-90);
			}
			else if (currPos.y == fromPos.y - 1)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-270);
			}
		}
		else if (currPos.x == fromPos.x && currPos.y != fromPos.y)
		{
			if (currPos.y > fromPos.y)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-90);
			}
			else
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-270);
			}
		}
		else if (currPos.x != fromPos.x && currPos.y == fromPos.y)
		{
			if (currPos.x > fromPos.x)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,0);
			}
			else
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-180);
			}
		}
		else if (currPos.x == toPos.x && currPos.y != toPos.y)
		{
			if (toPos.y > currPos.y)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-90);
			}
			else
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-270);
			}
		}
		else if (currPos.x != toPos.x && currPos.y == toPos.y)
		{
			if (currPos.x > toPos.x)
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,0);
			}
			else
			{
				m_gridBackImage[currPos.x,currPos.y].transporter.transform.localEulerAngles = new Vector3(0,0,-180);
			}
		}
	}
    #endregion	
}
