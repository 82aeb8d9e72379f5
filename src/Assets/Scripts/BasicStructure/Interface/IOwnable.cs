public interface IOwnable
{
    bool CanBeOwnedBy(Player player);
}
