/// <summary>
/// Outcomes for an invited recipient; Accepted, numbered zero, is the default.
/// </summary>
public enum GK_InviteRecipientResponse { Accepted, Declined, Failed, Incompatible, UnableToConnect, NoAnswer }
