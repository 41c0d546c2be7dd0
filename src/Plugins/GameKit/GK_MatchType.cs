/// <summary>
/// Two match kinds; TurnBased, numbered zero, is the default value.
/// </summary>
public enum GK_MatchType { TurnBased, RealTime }
