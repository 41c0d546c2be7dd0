/// <summary>
/// Send modes for match data; RELIABLE, numbered zero, is the default.
/// </summary>
public enum GK_MatchSendDataMode { RELIABLE, UNRELIABLE }
