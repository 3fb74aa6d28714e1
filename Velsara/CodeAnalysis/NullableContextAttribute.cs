namespace System.Runtime.CompilerServices
{
	using System;

	/// <summary>
	/// Indicates that the syntax elements within the applied element are subject to nullable context.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Struct | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	internal sealed partial class NullableContextAttribute : Attribute
	{
		/// <summary>
		/// Default nullability for members inside the annotated element that carry no
		/// NullableAttribute of their own.
		/// </summary>
		public readonly byte Flag;

		/// <summary>
		/// Initializes a new instance of the <see cref="NullableContextAttribute"/> class.
		/// </summary>
		/// <param name="value">Provide a value indicating whether the syntax elements within the applied element are subject to nullable context.</param>
		public NullableContextAttribute(byte value)
		{
			this.Flag = value;
		}
	}
}
