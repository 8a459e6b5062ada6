namespace Cyvovo.Beldalio.SolteVel.Common
{
	/// <summary>
	/// Keeps track of the start and end of a series of values. 
	/// When the value changes, the delegate function is called. 
	/// The function receives the begin and end of the value,
	/// and the value itself.
	/// </summary>
	class AttributeContinuityObject
	{
		public delegate void AttributeContinuityDelegate(double begin, double end, string val);
		
		private double begin, end;
		private string val;
		private bool firstValue;

		private AttributeContinuityDelegate function;

		public AttributeContinuityObject(AttributeContinuityDelegate function)
		{
			this.begin = 0;
			this.end = 0;
			this.val = "";
			this.function = function;
			this.firstValue = true;
		}

		public void SetBegin(double d)
		{
			this.begin = d;
		}

		public bool Evaluate(double d, string currentValue)
		{
			if(this.firstValue)
			{
				this.end = d;
				this.val = currentValue;
				this.firstValue = false;
				return false;
			}

			if(this.val != currentValue)
			{
				function.Invoke(begin, end, val);

				begin = end;
				end = d;
				val = currentValue;

				return true;
			}
			else
			{
				this.end = d;
				return false;
			}
		}
	}
}
