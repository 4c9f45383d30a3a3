using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Status reports whether the temporary user was deleted.
    /// </summary>
    public class DeleteUserTempResponse : BaseResponse
    {
        public bool Status { get; set; }

        /// <summary>
        /// Flaga informujaca o tym w odpowiedzi jak zostanie ustawiona, ze KLUCZ który został podany w requescie okazuje sie NIE byc USEREM typu TEMP
        /// </summary>
        public bool? IsNotTempUser { get; set; }
    }
}
