// none is the default kind, so only effects marked flake are detached from a dying enemy.
public enum PartuceDurationType
{
    none,
    flake
}
