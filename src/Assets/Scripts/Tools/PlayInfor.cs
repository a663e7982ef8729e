using UnityEngine;

public class PlayInfor
{
    public string name;
    public int level;
}
