using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;

namespace Termostat6
{
    /// <summary>
    /// Base of the models and contents: change notification named by a lambda; one culture to format and parse numbers.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged, INotifyPropertyChanging
    {
        protected static readonly IFormatProvider _provider = CultureInfo.GetCultureInfo("ru-RU");

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(NameOf(property)));
        }

        protected void OnPropertyChanging<T>(Expression<Func<T>> property)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(NameOf(property)));
        }

        private static string NameOf<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
