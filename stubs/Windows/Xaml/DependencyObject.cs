// Stand-in for the Windows Runtime XAML: the dependency property system (values, defaults, change
// callbacks, inherited DataContext, the logical tree) and data binding (Windows.UI.Xaml.Data).
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Windows.UI.Core;
using Windows.UI.Xaml.Data;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; }
        public PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public sealed class DependencyProperty
    {
        internal string Name;
        internal global::System.Type Type;
        internal PropertyMetadata Metadata;

        public static DependencyProperty Register(string name, global::System.Type propertyType, global::System.Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { Name = name, Type = propertyType, Metadata = typeMetadata };
        }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty p, object o, object n) { Property = p; OldValue = o; NewValue = n; }
        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal List<BindingExpression> Bindings;
        internal DependencyObject LogicalParent;
        internal bool Quiet;
        internal Dictionary<string, object> Names;   // the namescope of a loaded XAML root
        internal event global::System.Action<string> ValueChanged;

        public CoreDispatcher Dispatcher { get { return Window.Current.Dispatcher; } }

        public object GetValue(DependencyProperty dp)
        {
            object v;
            return values.TryGetValue(dp.Name, out v) ? v : dp.Metadata?.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            values[dp.Name] = value;
            if (Equals(old, value)) return;
            dp.Metadata?.PropertyChangedCallback?.Invoke(this, new DependencyPropertyChangedEventArgs(dp, old, value));
            ValueChanged?.Invoke(dp.Name);
        }

        internal T G<T>(T def = default(T), [CallerMemberName] string name = null)
        {
            object v;
            return values.TryGetValue(name, out v) ? (T)v : def;
        }

        internal bool S<T>(T value, T def = default(T), [CallerMemberName] string name = null)
        {
            object old;
            if (!values.TryGetValue(name, out old)) old = def;
            values[name] = value;
            if (Equals(old, value)) return false;
            ValueChanged?.Invoke(name);
            return true;
        }

        // The logical children: what the tree walks (DataContext, Loaded, FindName, the host's Find).
        internal virtual IEnumerable<DependencyObject> LogicalChildren() { yield break; }

        internal void Adopt(object child)
        {
            var d = child as DependencyObject;
            if (d == null || d == this) return;
            d.LogicalParent = this;
            d.ContextChanged();
            if (LoadsChildren && IsLive) Loader.RaiseLoaded(d, true);
        }

        internal void Orphan(object child)
        {
            var d = child as DependencyObject;
            if (d == null || d.LogicalParent != this) return;
            if (LoadsChildren && d.IsLive) Loader.RaiseLoaded(d, false);
            d.LogicalParent = null;
        }

        internal virtual bool LoadsChildren { get { return true; } }

        internal bool IsLive
        {
            get
            {
                for (DependencyObject o = this; o != null; o = o.LogicalParent)
                    if (o == Window.Current.Content) return Window.Current.Shown;
                return false;
            }
        }

        internal virtual object InheritedContext { get { return LogicalParent?.InheritedContext; } }

        internal void ContextChanged()
        {
            if (Bindings != null) foreach (var b in Bindings.ToList()) b.Refresh();
            foreach (var c in LogicalChildren().ToList()) if (c != null && c.LogicalParent == this) c.ContextChanged();
        }

        internal object FindNamed(string name)
        {
            for (DependencyObject o = this; o != null; o = o.LogicalParent)
            {
                object v;
                if (o.Names != null && o.Names.TryGetValue(name, out v)) return v;
            }
            return null;
        }
    }
}

namespace Windows.UI.Xaml.Data
{
    public enum BindingMode { OneWay = 1, TwoWay = 3 }

    public interface IValueConverter
    {
        object Convert(object value, global::System.Type targetType, object parameter, string language);
        object ConvertBack(object value, global::System.Type targetType, object parameter, string language);
    }

    public class BindingBase : DependencyObject { }

    public class Binding : BindingBase
    {
        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; } = BindingMode.OneWay;
        public IValueConverter Converter { get; set; }
        public object Source { get; set; }
    }

    // One binding set on one target property; re-evaluated when its source path or DataContext changes.
    internal sealed class BindingExpression
    {
        private readonly DependencyObject target;
        private readonly PropertyInfo prop;
        private readonly Binding binding;
        private readonly List<global::System.Action> unhook = new List<global::System.Action>();
        private object leaf;
        private PropertyInfo leafProp;
        private bool busy, dead;
        internal string Property { get { return prop.Name; } }

        internal BindingExpression(DependencyObject target, PropertyInfo prop, Binding binding)
        {
            this.target = target;
            this.prop = prop;
            this.binding = binding;
            (target.Bindings ?? (target.Bindings = new List<BindingExpression>())).RemoveAll(b => b.prop.Name == prop.Name);
            target.Bindings.Add(this);
            if (binding.Mode == BindingMode.TwoWay) target.ValueChanged += n => { if (n == prop.Name) Push(); };
            Refresh();
        }

        internal void Detach()
        {
            dead = true;
            Refresh();
        }

        internal void Refresh()
        {
            foreach (var u in unhook) u();
            unhook.Clear();
            leaf = null;
            if (dead) return;
            object src = binding.Source;
            if (src == null) src = prop.Name == "DataContext" ? target.LogicalParent?.InheritedContext : target.InheritedContext;
            if (src == null) return;
            string path = binding.Path?.Path ?? "";
            string[] parts = path.Length == 0 || path == "." ? new string[0] : path.Split('.');
            object o = src;
            for (int i = 0; i < parts.Length; i++)
            {
                if (o == null) return;
                Watch(o, parts[i]);
                PropertyInfo p = o.GetType().GetProperty(parts[i]);
                if (p == null) return;
                if (i == parts.Length - 1) { leaf = o; leafProp = p; }
                o = p.GetValue(o);
            }
            if (binding.Converter != null) o = binding.Converter.Convert(o, prop.PropertyType, null, "");
            var cvs = o as CollectionViewSource;
            if (cvs != null && !typeof(CollectionViewSource).IsAssignableFrom(prop.PropertyType)) o = cvs.View;
            busy = true;
            try { prop.SetValue(target, Loader.Coerce(o, prop.PropertyType)); }
            finally { busy = false; }
        }

        private void Watch(object o, string name)
        {
            var npc = o as INotifyPropertyChanged;
            if (npc != null)
            {
                PropertyChangedEventHandler h = (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Refresh(); };
                npc.PropertyChanged += h;
                unhook.Add(() => npc.PropertyChanged -= h);
            }
            var d = o as DependencyObject;
            if (d != null)
            {
                global::System.Action<string> h = n => { if (n == name) Refresh(); };
                d.ValueChanged += h;
                unhook.Add(() => d.ValueChanged -= h);
            }
        }

        private void Push()
        {
            if (busy || target.Quiet || leaf == null || !leafProp.CanWrite) return;
            object v = prop.GetValue(target);
            if (binding.Converter != null) v = binding.Converter.ConvertBack(v, leafProp.PropertyType, null, "");
            busy = true;
            try { leafProp.SetValue(leaf, Loader.Coerce(v, leafProp.PropertyType)); }
            finally { busy = false; }
        }
    }
}
