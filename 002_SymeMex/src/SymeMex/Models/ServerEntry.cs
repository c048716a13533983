/*
 * Holds one server's id, display name and URL as settable strings.
 */
using System.Xml.Serialization;

namespace SymeMex.Models
{
	public class ServerEntry
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string ServerURL { get; set; }
	}

}
