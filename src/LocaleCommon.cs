/*
 * Ids of the common texts in the localization strings file (XmlLocalization.GetValue).
 */
public enum LocaleCommon
{
	Comm_btn_review_this_game = 39
}
