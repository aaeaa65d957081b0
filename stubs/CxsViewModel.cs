// Stand-in for the host program's view-model framework: paths, declared vector properties and their
// rows, grid cells and the user-input request. Only the members the Variable Explorer calls.
namespace BelneLia.AspenCxs
{
    using System;

    public static class CxsPath
    {
        /// <summary>The node names of a dotted path, without empty parts.</summary>
        public static string[] Split(string path)
        {
            return path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}

namespace BelneLia.AspenCxs.CxsViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    public class CxvPropertyDeclaration
    {
        public string Name { get; private set; }

        public CxvVectorProperty Property { get; private set; }

        public static CxvPropertyDeclaration Register(string name, Type ownerType, CxvVectorProperty property)
        {
            return new CxvPropertyDeclaration { Name = name, Property = property };
        }
    }

    public class CxvVectorProperty
    {
        public CxvIndexBasis IndexBasis { get; set; }

        public Type ItemType { get; set; }
    }

    public abstract class CxvIndexBasis
    {
    }

    public class CxvFixedCountIndexBasis : CxvIndexBasis
    {
        public int FixedCount { get; set; }
    }

    /// <summary>The number of rows is the current value of a view model's update parameter.</summary>
    public class CxvParameterIndexBasis : CxvIndexBasis
    {
        public string Parameter { get; set; }
    }

    /// <summary>
    /// One view model's rows of a vector property, each a new object of the declared item type; a bound
    /// grid is told when rows come and go.
    /// </summary>
    public class CxvVectorPropertyData : ObservableCollection<object>
    {
        private readonly Type _itemType;

        public CxvVectorPropertyData(Type itemType, int count)
        {
            this._itemType = itemType;
            this.Resize(count);
        }

        /// <summary>Kept rows stay, new rows are new item objects, extra rows go.</summary>
        public void Resize(int count)
        {
            while (this.Count > count)
            {
                this.RemoveAt(this.Count - 1);
            }
            while (this.Count < count)
            {
                this.Add(Activator.CreateInstance(this._itemType));
            }
        }

        /// <summary>Tells a bound grid that the rows' contents were renewed.</summary>
        public void Renew()
        {
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}

namespace BelneLia.AspenCxs.CxsViewModel.ViewData
{
    using System;
    using System.ComponentModel;

    public class CxvManualVariableData : INotifyPropertyChanged
    {
        private object _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public Type ValueType { get; set; }

        public string VariablePrompt { get; set; }
    }
}

namespace BelneLia.AspenCxs.CxsViewModel.CompositeEvents
{
    using System;

    public class GetUserInputEventArgs : EventArgs
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public int InputMask { get; set; }

        public object InputValue { get; set; }

        public int MaxTextLength { get; set; }

        public bool? DialogResult { get; set; }
    }
}
