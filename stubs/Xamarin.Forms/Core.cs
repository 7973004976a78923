// Stand-in of Xamarin.Forms: application, pages, navigation, device and dependency service.
// Nothing is drawn; the console platform (stubs/Phone) shows the page on top and routes alerts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates part of Xamarin.Forms: pages point to the NavigationPage that owns them, that page
    /// keeps its stack in one list, alerts go through a static handler, and DependencyService makes
    /// one instance per registered interface on first Get.
    /// </summary>
    public class Application
    {
        public static Application Current { get; set; }
        public Page MainPage { get; set; }
        public Application() { Current = this; }
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
        /// <summary>
        /// Empty by default in this stub, unlike Xamarin.Forms, where it reports the platform the
        /// app is running on.
        /// </summary>
        public static string RuntimePlatform { get; set; } = "";
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            registered[typeof(T)] = typeof(TImpl);
            instances.Remove(typeof(T));
        }
        public static T Get<T>() where T : class
        {
            if (!instances.TryGetValue(typeof(T), out var instance) && registered.TryGetValue(typeof(T), out var impl))
                instances[typeof(T)] = instance = Activator.CreateInstance(impl);
            return (T)instance;
        }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PopToRootAsync();
        Task PushModalAsync(Page page);
    }

    public class Page : VisualElement
    {
        /// <summary>Where alerts go: the host shows them and answers the two-button one.</summary>
        public static Func<Page, string, string, string, string, Task<bool>> AlertHandler { get; set; }
        public string Title { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; } = new List<ToolbarItem>();
        internal NavigationPage Owner { get; set; }
        public INavigation Navigation => Owner;

        public Task DisplayAlert(string title, string message, string cancel)
            => AlertHandler?.Invoke(this, title, message, null, cancel) ?? Task.CompletedTask;

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => AlertHandler?.Invoke(this, title, message, accept, cancel) ?? Task.FromResult(false);
    }

    public class ContentPage : Page, IXamlContainer
    {
        public View Content { get; set; }
        void IXamlContainer.Add(object child) => Content = (View)child;
        public override IEnumerable<object> LogicalChildren => Content == null ? Enumerable.Empty<object>() : new object[] { Content };
    }

    public class NavigationPage : Page, INavigation
    {
        readonly List<Page> stack = new List<Page>();
        public NavigationPage(Page root) { Push(root); }
        public Page CurrentPage => stack[stack.Count - 1];

        void Push(Page page) { page.Owner = this; stack.Add(page); }
        public Task PushAsync(Page page) { Push(page); return Task.CompletedTask; }
        /// <summary>
        /// Modal pages join the same stack as pushed pages here, unlike Xamarin.Forms, which keeps
        /// a separate modal stack.
        /// </summary>
        public Task PushModalAsync(Page page) => PushAsync(page);
        public Task<Page> PopAsync()
        {
            if (stack.Count < 2) return Task.FromResult<Page>(null);
            var top = CurrentPage;
            stack.RemoveAt(stack.Count - 1);
            return Task.FromResult(top);
        }
        public Task PopToRootAsync()
        {
            stack.RemoveRange(1, stack.Count - 1);
            return Task.CompletedTask;
        }
    }

    public class ToolbarItem : Element
    {
        public string Text { get; set; }
        public ImageSource IconImageSource { get; set; }
        public event EventHandler Clicked;
        public void Activate() => Clicked?.Invoke(this, EventArgs.Empty);
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions options) { XamlCompilationOptions = options; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class Android { }
    public sealed class iOS { }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public static class PlatformSpecifics { }
}
