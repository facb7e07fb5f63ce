// The start of the app on this machine. It does Windows' part for the UWP app and no more: it runs the
// UI thread, creates App and launches it (the MvvmCross setup runs AppSetup, CoreApp.Initialize and shows
// PackagesViewModel); protocol activations (the sign-in redirect) reach App through the Windows stand-in's
// Launcher; an unhandled exception ends the app. It stands in for the XAML views, which cannot run here:
// after each step it prints the view model on top of the navigation stack and the dialogs it asks for,
// and it takes typed commands from standard input, so a run can be scripted.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Messages;
using Esri.ArcGISRuntime.Geometry;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.Storage;
using Windows.UI.Core;

namespace Cydaria.Cobalt.Host
{
    public static class Program
    {
        private const string Help = "Commands: show [path] | run <command path> | set <property path> <value> | call <method path> <args> | back | quit;"
            + " a dialog is answered with ok, yes or no. Paths: Name.Name[index]...; values: text, null, Esri JSON geometry (e.g. {\"x\":1,\"y\":2}),"
            + " or @path of an object on screen (several, or a list, make a collection: a grid selection).";
        private const int MaxDepth = 2;
        private const int MaxItems = 20;

        private static readonly UiThread Ui = new UiThread();
        private static readonly List<Action> Unsubscribe = new List<Action>();
        private static Cydaria.Cobalt.App.Views.UWP.App _app;
        private static MvxNavigationService _navigation;
        private static string _dialog;
        private static string[] _answers;
        private static Action<string> _callback;

        public static int Main() => Ui.Run(RunAsync);

        private static async Task<int> RunAsync()
        {
            Console.WriteLine($"Data folder: {ApplicationData.Current.LocalFolder.Path}");
            Console.WriteLine(Help);
            _app = new Cydaria.Cobalt.App.Views.UWP.App();
            _app.UnhandledException += (sender, e) =>
            {
                if (e.Handled)
                    return;
                Console.Error.WriteLine(e.Exception);
                Console.WriteLine($"Unhandled exception: {e.Message?.TrimEnd('.')}. The app ends, as Windows ends it.");
                Environment.Exit(1);
            };
            _app.Launch();
            await Ui.Idle();
            _navigation = (MvxNavigationService)Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            _navigation.Navigated += (sender, e) => ShowView(_navigation.CurrentViewModel);
            ShowView(_navigation.CurrentViewModel);
            Show();

            while (true)
            {
                Console.Write("> ");
                var line = await Task.Run(Console.ReadLine);
                if (line != null && Console.IsInputRedirected)
                    Console.WriteLine(line);
                if (line == null || line.Trim() == "quit")
                    return 0;
                var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                var (verb, rest) = (parts[0], parts.Length > 1 ? parts[1].Trim() : "");
                try
                {
                    if (verb == "show")
                    {
                        // A path prints the object there with its rows' properties, as the view's grid columns show them.
                        if (rest.Length == 0)
                            Show();
                        else
                        {
                            Console.Write(rest + ": ");
                            PrintValue(Resolve(_navigation.CurrentViewModel, rest), 0);
                        }
                        continue;
                    }
                    if (_dialog != null && verb != "ok" && verb != "yes" && verb != "no")
                        throw new ArgumentException("A dialog is open: " + _dialog);
                    await Step(verb, rest);
                }
                catch (Exception e)
                {
                    // A wrong command, path or value: no app code has run.
                    Console.WriteLine((e as TargetInvocationException)?.InnerException?.Message ?? e.Message);
                    continue;
                }
                await Ui.Idle();
                Show();
            }
        }

        /// <summary>Does one typed command; a wrong command, path or value throws before any app code runs.</summary>
        private static async Task Step(string verb, string rest)
        {
            var top = _navigation.CurrentViewModel;
            switch (verb)
            {
                case "ok":
                case "yes":
                case "no":
                    if (_dialog == null || !_answers.Contains(verb))
                        throw new ArgumentException(_dialog == null ? "No dialog is open." : "Answer " + string.Join(" or ", _answers) + ".");
                    // As the app's dialog service: the callback runs, then the dialog is closed.
                    await InApp(() => _callback(verb));
                    _dialog = null;
                    break;
                case "run":
                    if (!(Resolve(top, rest) is ICommand command))
                        throw new ArgumentException($"{rest} is not a command.");
                    if (!command.CanExecute(null))
                        throw new ArgumentException($"{rest} cannot execute now.");
                    await InApp(() => command.Execute(null));
                    break;
                case "set":
                    var (path, text) = SplitFirst(rest);
                    var (target, name) = Member(top, path);
                    var property = Property(target, name);
                    if (property.SetMethod?.IsPublic != true)
                        throw new ArgumentException($"{path} cannot be set.");
                    var value = Convert(text, property.PropertyType);
                    await InApp(() => property.SetValue(target, value));
                    break;
                case "call":
                    var (methodPath, argumentText) = SplitFirst(rest);
                    var (owner, methodName) = Member(top, methodPath);
                    var texts = Arguments(argumentText);
                    var error = "";
                    foreach (var method in owner.GetType().GetMethods().Where(m => string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase)
                        && m.GetParameters().Length == texts.Count))
                    {
                        object[] arguments;
                        try
                        {
                            arguments = method.GetParameters().Select((p, i) => Convert(texts[i], p.ParameterType)).ToArray();
                        }
                        catch (Exception e)
                        {
                            error = e.Message;
                            continue;
                        }
                        await InApp(async () =>
                        {
                            if (method.Invoke(owner, arguments) is Task task)
                                await task;
                        });
                        return;
                    }
                    throw new ArgumentException($"No method {methodPath} takes the arguments '{argumentText}'. {error}");
                case "back":
                    // The back button of a page closes its view model; the first page has none to go back to.
                    var closed = false;
                    await InApp(async () => closed = await _navigation.Close(top));
                    if (!closed)
                        Console.WriteLine("There is no page to go back to.");
                    break;
                default:
                    throw new ArgumentException(Help);
            }
        }

        /// <summary>Runs app code as a view would; an exception it throws goes where Windows sends it (App.UnhandledException).</summary>
        private static async Task InApp(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception e)
            {
                _app.RaiseUnhandledException(e is TargetInvocationException { InnerException: not null } ? e.InnerException : e);
            }
        }

        private static Task InApp(Action action) => InApp(() =>
        {
            action();
            return Task.CompletedTask;
        });

        /// <summary>The view of a page: listens to the dialogs its view model asks for while it is on top.</summary>
        private static void ShowView(IMvxViewModel viewModel)
        {
            Unsubscribe.ForEach(unsubscribe => unsubscribe());
            Unsubscribe.Clear();
            foreach (var property in viewModel.GetType().GetProperties())
            {
                if (typeof(IMvxInteraction<InformationMessage>).IsAssignableFrom(property.PropertyType) && property.GetValue(viewModel) is IMvxInteraction<InformationMessage> information)
                {
                    EventHandler<MvxValueEventArgs<InformationMessage>> handler = (sender, e) =>
                        OpenDialog($"{Title(e.Value.Title)}{e.Value.Message} (ok = {e.Value.OkText})", answer => e.Value.Callback?.Invoke(), "ok");
                    information.Requested += handler;
                    Unsubscribe.Add(() => information.Requested -= handler);
                }
                else if (typeof(IMvxInteraction<ConfirmationMessage>).IsAssignableFrom(property.PropertyType) && property.GetValue(viewModel) is IMvxInteraction<ConfirmationMessage> confirmation)
                {
                    EventHandler<MvxValueEventArgs<ConfirmationMessage>> handler = (sender, e) =>
                        OpenDialog($"{Title(e.Value.Title)}{e.Value.Message} (yes = {e.Value.YesText}, no = {e.Value.NoText})",
                            answer => e.Value.ConfirmationCallback?.Invoke(answer == "yes"), "yes", "no");
                    confirmation.Requested += handler;
                    Unsubscribe.Add(() => confirmation.Requested -= handler);
                }
            }
        }

        private static string Title(string title) => string.IsNullOrEmpty(title) ? "" : title + ": ";

        /// <summary>As the app's dialog service: one dialog at a time, a request made while one is open is dropped.</summary>
        private static void OpenDialog(string text, Action<string> callback, params string[] answers)
        {
            if (_dialog != null)
            {
                Console.WriteLine("Dialog dropped (another one is open): " + text);
                return;
            }
            (_dialog, _answers, _callback) = (text, answers, callback);
            Console.WriteLine("Dialog: " + text);
        }

        private static void Show()
        {
            var stack = _navigation.Stack;
            Console.WriteLine($"== {stack.LastOrDefault()?.GetType().Name} (stack: {string.Join(" > ", stack.Select(v => v.GetType().Name))};"
                + $" back button {SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility})");
            if (stack.Count > 0)
                Print(stack.Last(), 0);
            if (_dialog != null)
                Console.WriteLine("Dialog: " + _dialog);
        }

        private static void Print(object target, int depth)
        {
            foreach (var property in target.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.GetMethod?.IsPublic == true))
            {
                Console.Write($"{new string(' ', 2 + 4 * depth)}{property.Name}: ");
                try
                {
                    PrintValue(property.GetValue(target), depth);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine($"<{e.InnerException?.GetType().Name}: {e.InnerException?.Message}>");
                }
            }
        }

        private static void PrintValue(object value, int depth)
        {
            var type = value?.GetType();
            if (value == null)
                Console.WriteLine("null");
            else if (value is ICommand command)
                Console.WriteLine(command.CanExecute(null) ? "command (can execute)" : "command (cannot execute)");
            else if (value is string text)
                Console.WriteLine($"\"{text}\"");
            else if (value is Geometry geometry)
                Console.WriteLine(geometry.ToJson());
            else if (type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxInteraction<>)))
                Console.WriteLine("interaction");
            else if (type.IsPrimitive || type.IsEnum || type.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object))
                Console.WriteLine(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (depth >= MaxDepth)
                Console.WriteLine(type.Name);
            else if (value is IEnumerable items)
            {
                var list = items.Cast<object>().ToList();
                Console.WriteLine($"{list.Count} item(s)");
                foreach (var (item, index) in list.Take(MaxItems).Select((item, index) => (item, index)))
                {
                    Console.Write($"{new string(' ', 4 + 4 * depth)}[{index}] ");
                    PrintValue(item, depth + 1);
                }
            }
            else
            {
                Console.WriteLine(type.Name);
                Print(value, depth + 1);
            }
        }

        /// <summary>Follows a path of properties and [index]es over enumerables, e.g. Packages[0].ViewPackageCommand.</summary>
        private static object Resolve(object target, string path)
        {
            foreach (var part in path.Split('.', StringSplitOptions.RemoveEmptyEntries))
            {
                var name = part.Split('[')[0];
                if (name.Length > 0)
                    target = Property(target, name).GetValue(target);
                foreach (Match index in Regex.Matches(part, @"\[(\d+)\]"))
                {
                    var items = (target as IEnumerable)?.Cast<object>().ToList() ?? throw new ArgumentException($"{path}: {name} is not a list.");
                    var i = int.Parse(index.Groups[1].Value);
                    target = i < items.Count ? items[i] : throw new ArgumentException($"{path}: {name} has {items.Count} item(s).");
                }
            }
            return target;
        }

        /// <summary>The object a path's last member belongs to, and that member's name.</summary>
        private static (object Target, string Name) Member(object top, string path)
        {
            var dot = path.LastIndexOf('.');
            var target = dot < 0 ? top : Resolve(top, path.Substring(0, dot));
            return (target ?? throw new ArgumentException($"{path.Substring(0, dot)} is null."), path.Substring(dot + 1));
        }

        private static PropertyInfo Property(object target, string name)
        {
            if (target == null)
                throw new ArgumentException($"No {name} on null.");
            return target.GetType().GetProperties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0)
                ?? throw new ArgumentException($"{target.GetType().Name} has no property {name}.");
        }

        /// <summary>Turns typed text into a value of the type: null, text (quotes optional), Esri JSON geometry, or what the type's converter reads.</summary>
        private static object Convert(string text, Type type)
        {
            if (text == "null" && (!type.IsValueType || Nullable.GetUnderlyingType(type) != null))
                return null;
            if (text.StartsWith("@"))
            {
                // Objects on screen, e.g. grid rows: a grid hands its view model the collection of the selected rows.
                var values = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(path => Resolve(_navigation.CurrentViewModel, path.Substring(1))).ToList();
                if (values.Count == 1 && (values[0] == null || type.IsInstanceOfType(values[0])))
                    return values[0];
                return Activator.CreateInstance(type, values.SelectMany(v => v is IEnumerable items && !(v is string) ? items.Cast<object>() : new[] { v }).ToList());
            }
            if (type == typeof(string) || type == typeof(object))
                return text.Length > 1 && text[0] == '"' && text[^1] == '"' ? text[1..^1] : text;
            if (typeof(Geometry).IsAssignableFrom(type) || type == typeof(SimplePointGeometry))
            {
                var geometry = Geometry.FromJson(text);
                // A map tap: the map views hand the tapped MapPoint on as a SimplePointGeometry.
                if (type == typeof(SimplePointGeometry) && geometry is MapPoint point)
                    return new SimplePointGeometry((decimal)point.X, (decimal)point.Y);
                return type.IsInstanceOfType(geometry) ? geometry : throw new ArgumentException($"{text} is not a {type.Name}.");
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static (string Head, string Tail) SplitFirst(string text)
        {
            var parts = text.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length == 0 ? throw new ArgumentException(Help) : (parts[0], parts.Length > 1 ? parts[1].Trim() : "");
        }

        /// <summary>Splits arguments at spaces outside quotes, braces and brackets (so JSON stays whole).</summary>
        private static List<string> Arguments(string text)
        {
            var arguments = new List<string>();
            var current = new StringBuilder();
            var (depth, quoted) = (0, false);
            foreach (var c in text)
            {
                if (c == '"')
                    quoted = !quoted;
                else if (!quoted && (c == '{' || c == '['))
                    depth++;
                else if (!quoted && (c == '}' || c == ']'))
                    depth--;
                if (char.IsWhiteSpace(c) && depth == 0 && !quoted)
                {
                    if (current.Length > 0)
                        arguments.Add(current.ToString());
                    current.Clear();
                }
                else
                    current.Append(c);
            }
            if (current.Length > 0)
                arguments.Add(current.ToString());
            return arguments;
        }
    }

    /// <summary>
    /// The app's UI thread, as the window's dispatcher runs it: posted work runs one item at a time on the
    /// main thread; an exception thrown there goes to App.UnhandledException; running async void methods
    /// (commands, handlers, the launch) are counted, so the host can wait until a step has finished.
    /// </summary>
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int _operations;

        public override void Post(SendOrPostCallback d, object state)
        {
            try
            {
                _queue.Add((d, state));
            }
            catch (InvalidOperationException)
            {
                // The app has ended.
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override SynchronizationContext CreateCopy() => this;

        public int Run(Func<Task<int>> main)
        {
            SetSynchronizationContext(this);
            var task = main();
            task.ContinueWith(_ => _queue.CompleteAdding(), TaskScheduler.Default);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Windows.UI.Xaml.Application.Current.RaiseUnhandledException(e);
                }
            }
            return task.GetAwaiter().GetResult();
        }

        /// <summary>Completes once no async void method started on this thread is still running.</summary>
        public async Task Idle()
        {
            do
                await Task.Delay(20);
            while (Volatile.Read(ref _operations) > 0);
        }
    }
}
