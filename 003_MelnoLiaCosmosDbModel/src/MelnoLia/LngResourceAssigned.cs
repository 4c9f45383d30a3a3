using System.Collections.Generic;

namespace MelnoLia.CosmosDb.Model.MelnoLia {
	/// <summary>
	/// An entry whose Cultures list is empty counts toward removing the Translation right from
	/// non-MelnoLia users.
	/// </summary>
	public class LngResourceAssigned {
		public string Application { get; set; }

		public List<string> Cultures { get; set; }
	}
}
