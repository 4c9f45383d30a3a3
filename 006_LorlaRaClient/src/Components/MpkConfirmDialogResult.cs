/*
 * Carries one Result field, Cancel or Confirmed; left unset, it reads Cancel.
 */
namespace LorlaRa.Client.Components;

public class MpkConfirmDialogResult
{
	public enum Results
	{
		Cancel,
		Confirmed,
	}

	public Results Result;
}
