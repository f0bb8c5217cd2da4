/*
 * Event name constants whose string values equal their field names. They are grouped under score,
 * attack, position and level updates, plus the separate Move and UpdateScore names, for use as
 * event identifiers.
 */
using UnityEngine;

namespace Valmevia
{
public class PlayerEvents
{
    //*****************新版本************
    public static readonly string PlayerScoreUpdate = "PlayerScoreUpdate";
    public static readonly string PlayerOnAttack = "PlayerOnAttack";
    public static readonly string PlayerUpdatePos = "PlayerUpdatePos";
    public static readonly string PlayerAttackScore = "PlayerAttackScore";
    public static readonly string PlayerUpdateLevel = "PlayerUpdateLevel";

    //*****************老版本******************
    public static readonly string Move = "Move";
    public static readonly string UpdateScore = "UpdateScore";
}
}
