using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication;

public class GetContainerSasResponse : BaseResponse
{
    /// <summary>
    /// The container SAS data is carried as-is.
    /// </summary>
    public AzureContainerSas Sas { get; set; }
}

public class GetSasTokenRequest : BaseRequest
{
    // base uri of the blob storage account
    public Uri StorageBaseUri { get; set; }

    // set only for diagnostics
    public string ShopNumber { get; set; }
    // set only for diagnostics
    public Guid OrderUId { get; set; }
    // true = create container if not exist, false = return error
    [Obsolete]
    public bool CreateIfNotExists { get; set; } = true;

    /// <summary>
    /// A new random 30-character value is generated for every instance, so each request carries its
    /// own value unless it is overwritten.
    /// </summary>
    public string Secure { get; set; } = HttpAuthentication.RandomString(30);
}

public class GetSasTokenResponse : BaseResponse
{
    // uri of azure storage /PTSK5000/28dd553a-c6d2-4dce-8b62-9ecad3ce1454? where is blob file (wothout token)
    public string StorageUri { get; set; }
    // token part of the azure storage address if not null (appended to the end of uri)
    public string SasToken { get; set; }
    // valid from (no activation time is not correction in tokenUri) e.g. 2023-05-14T08:07:44Z
    public DateTimeOffset? StartTime { get; set; }
    // valid to (token expired in this time) e.g. 2023-05-14T08:07:44Z
    public DateTimeOffset? EndTime { get; set; }
    // true = container not exists. Enabled only with CreateIfNotExists == true or both parameters false
    public bool ContainerNotExists { get; set; }
}

public class UploadToAzureStorageRequest : BaseRequest
{
    // base uri of the blob storage account
    public Uri StorageBaseUri { get; set; }

    // full path on blob storage (e.g. PTSK5000/28dd553a-c6d2-4dce-8b62-9ecad3ce1454) cannot be null
    public string StorageFileName { get; set; }

    // GUID of file on blob storage (PTSK5000/{FileUId})
    public Guid FileUId { get; set; }
    // number of shop (e.g. PTSK8888)
    public string ShopNumber { get; set; }
    // Uid of order (null is not set)
    public Guid OrderUId { get; set; }
    // name of file is user windows (cannot by change)
    public string OrgFileName { get; set; }
    // file extension (with DOT .jpg .png)
    public string OrgFileExtension { get; set; }
    // Guid for update instead of insert new log
    public Guid? LogReferenceUid { get; set; }

    // generate miniatures of jpg - true or false (if set as true and jpg is incorret ten return Error and miniatures is not generated)
    public bool? PrepareMiniatures { get; set; } = true;

    // conver OrderResource to UploadToAzureStorageRequest
    public static UploadToAzureStorageRequest Create(OrderResource value, string shopNumber, Guid orderUid)
    {
        // The blob name is the file Guid plus its extension, e.g. "{UId}.jpg". Storage base uri
        // and LogReferenceUid are left for the caller, and PrepareMiniatures keeps its default of
        // true.
        return new UploadToAzureStorageRequest
        {
            StorageFileName = $"{value.UId}{value.FileExt}",
            ShopNumber = shopNumber,
            OrderUId = orderUid,
            OrgFileName = value.Name,
            OrgFileExtension = value.FileExt,
            FileUId = value.UId,
        };
    }
}

/// <summary>
/// Width and Height are non-nullable ints, so a non-image reports zero, not null.
/// </summary>
public class UploadToAzureStorageResponse : BaseResponse
{
    // uri of azure storage /PTSK5000/28dd553a-c6d2-4dce-8b62-9ecad3ce1454 (not including token)
    public string StorageUri { get; set; }
    // Width and height can be null or zero if resource is not image
    public int Width { get; set; }
    // Width and height can be null or zero if resource is not image
    public int Height { get; set; }
    // capture date in file if exist
    public DateTimeOffset? CaptureDate { get; set; }
    // Information about real time on azure storage time (Server time in azure request vs Client time in client) - positive is client time is later than server (e.g. - will be 4 days => client chas time by 4 days later than server), negative = client is some time eariliar than server (e.g. + will be 5 days => client chas time by 5 days eariliar than server)
    public TimeSpan ServerTokedTime { get; set; }
    // storage information for log
    public OrderStorageFile Storage { get; set; } = new();
}
