namespace System.Runtime.CompilerServices
{
	using System;

	/// <summary>
	/// Indicates that the syntax element to which this attribute is applied has a nullable value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
	internal sealed partial class NullableAttribute : Attribute
	{
		/// <summary>
		/// One flag per type position in metadata order; a single entry applies to every position
		/// of the annotated type.
		/// </summary>
		public readonly byte[] NullableFlags;

		/// <summary>
		/// Initializes a new instance of the <see cref="NullableAttribute"/> class.
		/// </summary>
		/// <param name="value">Provide a value indicating whether the syntax element to which this attribute is applied has a nullable value.</param>
		public NullableAttribute(byte value)
		{
			// The single-byte form is stored as a one-element array so readers handle one shape.
			this.NullableFlags = new byte[] { value };
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NullableAttribute"/> class.
		/// </summary>
		/// <param name="value">Provide flags that maps to metadata referenced type parameters.</param>
		public NullableAttribute(byte[] value)
		{
			// Keeps the caller's array itself, not a copy.
			this.NullableFlags = value;
		}
	}
}
