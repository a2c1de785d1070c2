// Unity layer indices compared with GameObject.layer; menuonly has no Layer constant, so it takes the free user layer 8.
public enum Layers
{
    enemy = Layer.enemies,
    patreClient = Layer.relic,
    menuonly = 8
}
