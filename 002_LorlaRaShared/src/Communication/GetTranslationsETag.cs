using DorroLor.Communication;
using System;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication;

/// <summary>
/// Uids of translations whose current ETags are requested; starts empty.
/// </summary>
public class GetTranslationsETagRequest : BaseRequest
{
    // dictionary of Guid
    public List<Guid> Translations { get; set; } = new List<Guid>();
}

/// <summary>
/// A Dictionary keyed by Guid, so each uid appears at most once in the reply.
/// </summary>
public class GetTranslationsETagResponse : BaseResponse
{
    // guid of translation is key, value is ETag
    public Dictionary<Guid, string> Translations { get; set; } = new Dictionary<Guid, string>();
}
