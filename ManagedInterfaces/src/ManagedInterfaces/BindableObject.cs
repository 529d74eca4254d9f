using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ManagedInterfaces
{
	/// <summary>
	/// Base of the bindable models: raises PropertyChanged for the names it is given.
	/// </summary>
	public class BindableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void Notify(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Assigns the value and raises PropertyChanged for each name, only when it differs from the
		/// field. Returns whether it changed.
		/// </summary>
		protected bool SetAndNotify<T>(ref T field, T value, params string[] propertyNames)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;

			field = value;
			foreach (string propertyName in propertyNames)
				Notify(propertyName);
			return true;
		}

		protected bool SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			return SetAndNotify(ref field, value, new string[] { propertyName });
		}
	}
}
