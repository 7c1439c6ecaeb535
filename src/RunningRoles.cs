/*
 * Plain data record for one running role: name, transform, speed and active flag.
 */
using UnityEngine;

public class RunningRoles
{
    public string name;
    public Transform trans;
    public float speed;
    public bool bActive;
};
