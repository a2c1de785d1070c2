/*
 * Formats numbers for display: amountFormat gives plain digits, while numberFormat adds the
 * current culture's group separators.
 */
using System.Globalization;

public class UtilUI
{
	public UtilUI ()
	{
	}
	public static string amountFormat (int amount)
	{
        return amount.ToString();
	}

	public static string numberFormat (int number)
	{
		return number.ToString ("N0", CultureInfo.CurrentCulture);
	}
}
