namespace Microsoft.CodeAnalysis
{
	using System;

	/// <summary>
	/// Marks a type as embedded in the assembly for compiler use.
	/// </summary>
	internal sealed class EmbeddedAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EmbeddedAttribute"/> class.
		/// </summary>
		public EmbeddedAttribute()
		{
		}
	}
}
