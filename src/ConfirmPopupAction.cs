/*
 * Lists the outcomes a confirmation popup can report.
 */
#pragma warning disable 1591


public enum ConfirmPopupAction { Close, Confirm, Cancel }

#pragma warning restore 1591
