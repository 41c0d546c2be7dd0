/// <summary>
/// Explicit values make FRIENDS, numbered 0, the default of this enum.
/// </summary>
public enum GK_CollectionType { GLOBAL = 1, FRIENDS = 0 }
