/// <summary>
/// The step a sync request asks for; GDEventsHandler.Synchronize takes one.
/// </summary>
public enum SyncAction { None, Close, Load, Save, Cancel }
