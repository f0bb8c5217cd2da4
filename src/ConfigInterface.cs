/*
 * Holds tunable game values as Inspector fields on a MonoSingleton component: bonus probability,
 * role rotations, shop prices and amounts, a diamond reward range, dice timing and face odds,
 * fight refresh costs, revive cost and box-drop animation values. fightWindow and currLevel are
 * public but hidden from the Inspector.
 */
using System;
using UnityEngine;
using Valmevia;
using DG.Tweening;
using Random = UnityEngine.Random;
/// <summary>
/// 数值
/// </summary>
public class ConfigInterface : MonoSingleton<ConfigInterface>
{
    /// <summary>
    /// The Range attribute only limits the Inspector slider to 0 through 100; a value set from code
    /// is not clamped.
    /// </summary>
    [Range(0, 100)]
    [Header("Bonus Setting"), Space(15)]
    public int SetProbability;

    [HideInInspector]
    public FightWindow fightWindow;
    [Header("Role Position")]
    public Vector3 playerRotation = new Vector3(15, -135, 15);
    public Vector3 monsterRotation = new Vector3(15, 135, -15);

    [Header("Object Price In Store"),Space(15)]
    public int recoverPrice = 9;
    [Range(0f,1f)]
    public float recoverValue = 9;
    public int hpPrice = 9;
    public int hpValue = 9;
    public int atkPrice = 9;
    public int atkValue = 9;
    public int equipmentPrice1 = 23;
    /// <summary>
    /// Both equipment quality sliders are limited to 1 through 6 in the Inspector.
    /// </summary>
    [Range(1, 6)]
    public int equipmentQuality1 = 3;
    public int equipmentPrice2 = 23;
    [Range(1, 6)]
    public int equipmentQuality2 = 4;

    [Header("The Range Of Get Diamond On Platform"), Space(15)]
    public int mainSceneDiamondMinValue = 1;
    public int mainSceneDiamondMaxValue = 3;

    [Header("Dice Rotation Time Before Being Shoting"), Space(15)]
    public float diceRotationTime = 1f;

    [Header("Dice Surface Probability"), Space(15)]
    public int SixPro = 33;
    public int TenPro = 33;

    [Header("Fresh Consume In Fight Scene"), Space(15)]
    public int initFreshValue = 2;
    public int maxFreshValue = 40;

    [Header("Game Over"),Space(15)]
    public int rebornDiamondConsume = 100;

    [Header("Box Drop"), Space(15)]
    public float iconFlyTime = .2f;
    public float iconHeight = 1.2f;
    public float starSpeed = 0.02f;

    [HideInInspector]
    public int currLevel = 1;
}
