/*
 * Holds a player's name and integer score.
 */
using UnityEngine;

public class PlayInfor
{
    public string name;
    public int score;
}
