/*
 * Holds an identifier of type T with an optional name and a settable access flag, and formats
 * itself as the name, a colon and the identifier.
 */
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Patterns
{
	public class AccessControlHost<T>
	{
		public AccessControlHost(T uniqueId, string name = null)
		{
			UniqueId = uniqueId;
			Name = name;
		}

		public bool HasAccess { get; set; }

		public string Name
		{
			get => _name.StringOrUnknown();
			set => Utility.SetValue(ref _name, value);
		}
		private string _name;

		public override string ToString() => $"{Name}: {UniqueId}";

		public T UniqueId { get; }
	}
}
