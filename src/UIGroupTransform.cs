using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its children by one of the layouts set in the prefab: group g puts the i-th child at
/// Groups[g].Positions[i]. Children past a layout's positions stay where they are.
/// </summary>
public class UIGroupTransform : MonoBehaviour
{
    [Serializable]
    public class Group
    {
        public Vector3[] Positions = new Vector3[0];
    }

    public List<Group> Groups = new List<Group>();
    public int CurGroup;

    public void SetGroup(int group)
    {
        CurGroup = group;
        int i = 0;
        foreach (Transform child in transform)
        {
            if (group < Groups.Count && i < Groups[group].Positions.Length)
            {
                child.localPosition = Groups[group].Positions[i];
            }
            i++;
        }
    }
}
