//what a pickup gives the player
public enum PickupType
{
    weapon,
    health,
    ammo
}
