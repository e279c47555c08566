/// <summary>
/// Eight ability kinds, valued 0 (reanimate) to 7 (castle) in declared order.
/// </summary>
public enum EAbilityType
{
    reanimate,
    zombie_horde,
    create_colony,
    move,
    rampage,
    bloodrage,
    vampiretravel,
    castle
}
