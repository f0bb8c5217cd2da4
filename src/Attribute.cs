/*
 * Mirrors the player's and the monster's attack, current hit points and shield into serialized
 * fields so they can be watched in the Unity inspector. Start resolves both entities once through
 * EntityManager, and Update copies their values every frame, so both lookups must return the
 * expected types before the first Update.
 */
using Valmevia;
using UnityEngine;

public class Attribute : MonoBehaviour
{
    CharacterPlayer player;
    Monster monster;

    [SerializeField]
    private int PlayerATK;
    [SerializeField]
    private int PlayerHP;
    [SerializeField]
    private int PlayerShield;

    [SerializeField]
    private int MonsterATK;
    [SerializeField]
    private int MonsterHP;
    [SerializeField]
    private int MonsterShield;

    void Start()
    {
        // The player is looked up by EntityInterface.playerID, and the monster by EntityManager.monsterID.
        player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
        monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
    }

    void Update()
    {
        // The fields are overwritten every frame, so edits made in the inspector never reach the
        // entities.
        this.PlayerATK = player.Attribute.Atk;
        this.PlayerHP = player.CurrHP;

        this.MonsterATK = monster.Attribute.Atk;
        this.MonsterHP = monster.CurrHP;

        this.PlayerShield = player.shield;
        this.MonsterShield = monster.shield;
    }
}
