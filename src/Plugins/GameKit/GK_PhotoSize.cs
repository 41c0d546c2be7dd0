/// <summary>
/// Two photo sizes; GKPhotoSizeSmall, numbered zero, is the default value.
/// </summary>
public enum GK_PhotoSize { GKPhotoSizeSmall, GKPhotoSizeNormal }
