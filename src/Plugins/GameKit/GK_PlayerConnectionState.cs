/// <summary>
/// Connection states; Unknown, numbered zero, is what a default value holds.
/// </summary>
public enum GK_PlayerConnectionState { Unknown, Connected, Disconnected }
