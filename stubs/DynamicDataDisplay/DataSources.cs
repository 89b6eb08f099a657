// Stand-in for DynamicDataDisplay (not served on NuGet): the data source the charts draw, only what this program uses.
// Fill Collection on the UI thread; SetXYMapping tells how an item becomes a point.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
        event EventHandler DataChanged;
        List<Point> GetPoints();
    }

    public class ObservableDataSource<T> : IPointDataSource
    {
        private Func<T, Point> mapping;

        public ObservableDataSource()
        {
            Collection.CollectionChanged += (s, e) => DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DataChanged;

        public ObservableCollection<T> Collection { get; } = new ObservableCollection<T>();

        public void SetXYMapping(Func<T, Point> mapping)
        {
            this.mapping = mapping;
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public List<Point> GetPoints() => mapping == null ? new List<Point>() : Collection.Select(mapping).ToList();
    }
}
