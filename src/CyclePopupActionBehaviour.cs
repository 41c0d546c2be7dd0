#pragma warning disable 1591


public enum ConfirmPopupAction { Close, Confirm }

#pragma warning restore 1591
