// Stand-in for the host program's tab-page framework: the page, its view model and the module base
// that registers a module's pages. Only the members the Variable Explorer calls.
namespace BelneLia.LanroVex.MMControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using BelneLia.AspenCxs.CxsViewModel;
    using BelneLia.AspenCxs.CxsViewModel.CompositeEvents;
    using Microsoft.Practices.Composite.Modularity;
    using Unity;

    public class MMTabPageViewModel : INotifyPropertyChanged
    {
        private readonly Dictionary<CxvPropertyDeclaration, CxvVectorPropertyData> _vectors = new Dictionary<CxvPropertyDeclaration, CxvVectorPropertyData>();
        private readonly Dictionary<string, int> _parameters = new Dictionary<string, int>();
        private bool _updated;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The host's container, handed in when the container makes the view model.</summary>
        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>The page showing this view model.</summary>
        public object View { get; set; }

        /// <summary>True during the first update only.</summary>
        public bool IsInitialUpdate { get; private set; }

        public void UpdateData()
        {
            this.IsInitialUpdate = !this._updated;
            this._updated = true;
            this.OnUpdateData();
            this.IsInitialUpdate = false;

            // The view bound before the update ran: it reads every property and row again.
            this.OnPropertyChanged(string.Empty);
            foreach (var vector in this._vectors.Values)
            {
                vector.Renew();
            }
        }

        public virtual void Unload()
        {
        }

        protected virtual void OnUpdateData()
        {
        }

        protected void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected object GetValue(CxvPropertyDeclaration declaration)
        {
            CxvVectorPropertyData data;
            if (!this._vectors.TryGetValue(declaration, out data))
            {
                data = new CxvVectorPropertyData(declaration.Property.ItemType, this.RowCount(declaration.Property.IndexBasis));
                this._vectors.Add(declaration, data);
            }
            return data;
        }

        /// <summary>Sets an update parameter and resizes each vector indexed by it.</summary>
        protected void ResolveUpdateParameter(string name, int count)
        {
            this._parameters[name] = count;
            foreach (var vector in this._vectors.Where(v => (v.Key.Property.IndexBasis as CxvParameterIndexBasis)?.Parameter == name))
            {
                vector.Value.Resize(count);
            }
        }

        private int RowCount(CxvIndexBasis basis)
        {
            var parameterBasis = basis as CxvParameterIndexBasis;
            if (parameterBasis == null)
            {
                return ((CxvFixedCountIndexBasis) basis).FixedCount;
            }
            int count;
            this._parameters.TryGetValue(parameterBasis.Parameter, out count);
            return count;
        }

        /// <summary>Asks for a text in a plain dialog; DialogResult is true when it is confirmed.</summary>
        protected void GetUserInput(GetUserInputEventArgs args)
        {
            var input = new TextBox { Text = Convert.ToString(args.InputValue), MaxLength = args.MaxTextLength };
            var ok = new Button { Content = "OK", IsDefault = true };
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = args.Message });
            panel.Children.Add(input);
            panel.Children.Add(ok);
            var dialog = new Window { Title = args.Title, Content = panel, Width = 400, SizeToContent = SizeToContent.Height, Owner = Window.GetWindow(this.View as DependencyObject) };
            ok.Click += (sender, e) => dialog.DialogResult = true;
            args.DialogResult = dialog.ShowDialog();
            args.InputValue = input.Text;
        }
    }

    public class MMTabPage : UserControl
    {
        public MMTabPage()
        {
            this.IsVisibleChanged += (sender, e) =>
            {
                if (this.IsVisible)
                {
                    this.DoFocusFirstControl();
                }
            };
            this.Loaded += this.OnFirstLoaded;
            this.Unloaded += (sender, e) => this.ViewModel.Unload();
        }

        /// <summary>The container of the module that registered the pages.</summary>
        internal static IUnityContainer HostContainer { get; set; }

        public MMTabPageViewModel ViewModel { get; private set; }

        /// <summary>Setting it makes the view model through the host's container.</summary>
        public Type ViewModelType
        {
            set
            {
                this.ViewModel = (MMTabPageViewModel) HostContainer.Resolve(value);
                this.ViewModel.View = this;
                this.DataContext = this.ViewModel;
            }
        }

        protected virtual void DoFocusFirstControl()
        {
        }

        private void OnFirstLoaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= this.OnFirstLoaded;
            this.ViewModel.UpdateData();
        }
    }

    public abstract class MMFormsModuleBase : IModule
    {
        private readonly IUnityContainer _container;

        protected MMFormsModuleBase(IUnityContainer container)
        {
            this._container = container;
        }

        /// <summary>Registers each page of the module's assembly under its ProgId.</summary>
        public virtual void Initialize()
        {
            MMTabPage.HostContainer = this._container;
            foreach (Type page in this.GetType().Assembly.GetTypes().Where(t => typeof(MMTabPage).IsAssignableFrom(t)))
            {
                var progId = page.GetCustomAttribute<ProgIdAttribute>();
                if (progId != null)
                {
                    this._container.RegisterType(typeof(object), page, progId.Value);
                }
            }
        }
    }
}
