/*
 * Load factor as a plain multiple, defaulting to 1.0, which is what GetLoadFactor returns for zero
 * roll.
 */
using System;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;
using static System.Math;

namespace CalvoRio.Aviation.Core
{
	public class LoadFactor : DoubleValue
	{
		public LoadFactor() : this(1.0d)
		{
		}

		public LoadFactor(double loadFactor) : base(loadFactor)
		{
		}

		public LoadFactor(DoubleValue source) : base(source)
		{
		}

		public new LoadFactor Clone()
		{
			return new LoadFactor(this);
		}

		public override string ToString()
		{
			return Value.ToStringEx(2, false);
		}
	}
}
