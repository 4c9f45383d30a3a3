using LorlaRa.Client.Interfaces;
using Microsoft.AspNetCore.Components;

namespace LorlaRa.Client.Pages.Editors
{
    /// <summary>
    /// Standard editor page for all services/products.
    /// </summary>
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/pp")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/tc")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyOrder")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice/Album")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyOrder")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice/Album")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Error")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FileAccessError")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/TransformationInfo")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/DeleteAllQuestion")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll/DeleteAllQuestion")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll/TransformationInfo")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Validation")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Options")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/file-info")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/pp")]
    [Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/tc")]
    public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
    {
    }
}
