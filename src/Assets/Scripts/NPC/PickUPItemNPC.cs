/*
 * Base for networked objects a character can interact with, each subclass defining Interact.
 */
using Unity.Netcode;

public abstract class PickUpItem : NetworkBehaviour
{
    public abstract void Interact(CharacterStatsBaseClass baseClass);
}
