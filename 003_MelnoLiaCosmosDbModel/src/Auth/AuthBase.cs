/*
 * Base for auth documents. The partition key follows Type, and each instance gets a Token made of
 * two GUID strings joined together.
 */
using System;

namespace MelnoLia.CosmosDb.Model.Auth
{
    public class AuthBase : CosmosDocument
    {
        public string ProgramName { get; set; }

        public override string PartitionKey => Type;
        public virtual string Type { get; set; }

        public virtual string Token { get; set; } = $"{Guid.NewGuid()}{Guid.NewGuid()}";
    }
}
