/*
 * Holds the two system consent checkboxes for a user and writes them back into that user's consent
 * dates. Initialize fills the checkboxes from the stored dates. SetConsentsToModel then stamps a
 * fresh acceptance date where a box is ticked and the stored date is either missing or not newer
 * than the current document date.
 */
using LorlaRa.Client.Services;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

public class FormMpkConsentModel
{
    public FormMpkConsentModel(MpkAppUser user)
    {
        User = user;
    }

    public MpkAppUser User { get; set; }

    public bool ConsentSystemPrivacyPolicy { get; set; }
    public bool ConsentSystemTermsAndConditions { get; set; }

    /// <summary>
    /// A checkbox counts as ticked only when its date is set and is not DateTimeOffset.MinValue,
    /// which is treated as never accepted.
    /// </summary>
    public void Initialize()
    {
        ConsentSystemPrivacyPolicy =
            User.ConsentSystem.PrivacyPolicyAcceptationDate is not null
            && User.ConsentSystem.PrivacyPolicyAcceptationDate != DateTimeOffset.MinValue;

        ConsentSystemTermsAndConditions =
            User.ConsentSystem.TermsAndConditionsAcceptationDate is not null
            && User.ConsentSystem.TermsAndConditionsAcceptationDate != DateTimeOffset.MinValue;
    }

    /// <summary>
    /// Only sets dates and never clears them, so an unticked box leaves the stored date untouched.
    /// </summary>
    public void SetConsentsToModel(
        SessionService sessionService,
        GetDocumentsLastDateResponse documentResponse
    )
    {
        //Polityka prywatności
        if (ConsentSystemPrivacyPolicy)
        {
            if (
                User.ConsentSystem.PrivacyPolicyAcceptationDate is not null
                && User.ConsentSystem.PrivacyPolicyAcceptationDate != DateTimeOffset.MinValue
            )
            {
                DateTime? userPrivacyPolicyDate =
                    User.ConsentSystem.PrivacyPolicyAcceptationDate?.Date;
                DateTime? docPrivacyPolicyDate = documentResponse.PrivacyPolicyDate?.Date;
                // Compares calendar days only. An acceptance on the same day as the document date,
                // or earlier, is refreshed to now, and a later day is kept. If either date is
                // null, the lifted comparison is false and nothing changes.
                if (userPrivacyPolicyDate <= docPrivacyPolicyDate)
                {
                    User.ConsentSystem.PrivacyPolicyAcceptationDate = DateTimeOffset.Now;
                }
            }
            else
            {
                User.ConsentSystem.PrivacyPolicyAcceptationDate = DateTimeOffset.Now;
            }
        }

        //Warunki korzystania
        if (ConsentSystemTermsAndConditions)
        {
            if (
                User.ConsentSystem.TermsAndConditionsAcceptationDate is not null
                && User.ConsentSystem.TermsAndConditionsAcceptationDate != DateTimeOffset.MinValue
            )
            {
                DateTime? userTermsAndConditionsDate =
                    User.ConsentSystem.TermsAndConditionsAcceptationDate?.Date;
                DateTime? docTermsAndConditionsDate = documentResponse.TermsAndConditionsDate?.Date;
                if (userTermsAndConditionsDate <= docTermsAndConditionsDate)
                {
                    User.ConsentSystem.TermsAndConditionsAcceptationDate = DateTimeOffset.Now;
                }
            }
            else
            {
                User.ConsentSystem.TermsAndConditionsAcceptationDate = DateTimeOffset.Now;
            }
        }
    }
}
