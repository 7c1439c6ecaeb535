using System.Collections.Generic;

/// <summary>
/// An achievement from Resources/Config/Archivement: its tiers (targets, with one reward each)
/// and the player's progress. countOf names what is counted: "Stage" (stages finished), "Star"
/// (stars) or a TBlockColor eaten. currentProgress is the tier being worked on and getNum the
/// count so far.
/// </summary>
public class ArchivementData
{
    public ArchivementID id;
    public ArchivementType type;
    public string countOf;
    public List<int> targets;
    public GameRewards rewards;
    public string targetImg;
    public bool showProgress;
    public int currentProgress;
    public int getNum;
    public ArchivementState state;
}
