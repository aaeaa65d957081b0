// Stand-in for Prism's composite library (not served by the package registry): the module attributes
// and interface, and DelegateCommand<T>. Only the members the Variable Explorer calls.
namespace Microsoft.Practices.Composite.Modularity
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(string moduleName)
        {
            this.ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }

    public interface IModule
    {
        void Initialize();
    }
}

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    using System;
    using System.Windows.Input;

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this._execute = execute;
            this._canExecute = canExecute;
        }

        // WPF asks again whenever its command manager suggests it, as after input or a focus change.
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return this._canExecute == null || this._canExecute((T) parameter);
        }

        public void Execute(object parameter)
        {
            this._execute((T) parameter);
        }
    }
}
