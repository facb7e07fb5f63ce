using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.ViewModels.Packages;
using Cydaria.Cobalt.App.ViewModels.Packages.NewPackage;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;

namespace Cydaria.Cobalt.Tests
{
    /// <summary>
    /// The app as Windows starts it (App → AppSetup → CoreApp → PackagesViewModel) over a temporary
    /// data folder, with the gateway stand-in on loopback, and the dialogs answered as a user would.
    /// </summary>
    public sealed class AppSession
    {
        /// <summary>
        /// Lazy makes StartGateway run once, on the first launch, and every later session reuses
        /// its URL.
        /// </summary>
        private static readonly Lazy<string> _gatewayUrl = new Lazy<string>(StartGateway);

        public string DataFolder { get; } = Directory.CreateTempSubdirectory("cobalt-job-").FullName;
        public MvxNavigationService Navigation { get; private set; }
        public List<string> Dialogs { get; } = new List<string>();
        // The answer given to the next confirmations.
        public bool Answer { get; set; } = true;
        /// <summary>
        /// This is set by the app's UnhandledException handler instead of letting the exception
        /// escape. WaitForAsync and RunAsync check it and rethrow it as the inner exception.
        /// </summary>
        public Exception Failure { get; private set; }

        public IMvxViewModel Top => Navigation.CurrentViewModel;

        /// <summary>Launches the app on a UI thread as the host does, and runs the job there.</summary>
        public static void Run(Func<AppSession, Task> job) =>
            new Cydaria.Cobalt.Host.UiThread().Run(async () =>
            {
                await job(await LaunchAsync());
                return 0;
            });

        private static async Task<AppSession> LaunchAsync()
        {
            var session = new AppSession();
            // CoreApp reads appsettings_dev.json from the data folder when it is there.
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "appsettings.json")));
            settings["ApiUrls"]["GatewayUrl"] = _gatewayUrl.Value;
            settings["ApiUrls"]["AuthUrl"] = _gatewayUrl.Value + "/auth";
            File.WriteAllText(Path.Combine(session.DataFolder, "appsettings_dev.json"), settings.ToString());
            // This is set before the app object is created. It names the same folder that the
            // settings file above was written to.
            Environment.SetEnvironmentVariable("COBALT_DATA_FOLDER", session.DataFolder);

            var app = new Cydaria.Cobalt.App.Views.UWP.App();
            // The exception is only recorded here; the waiting loops turn it into a test failure.
            app.UnhandledException += (sender, e) => session.Failure = e.Exception;
            app.Launch();
            session.Navigation = (MvxNavigationService)Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            // Every navigation rescans the new top view model. Interactions already hooked are
            // skipped by Listen, so a screen seen again does not gain a second handler.
            session.Navigation.Navigated += (sender, e) => session.Listen(session.Top);
            await session.WaitForAsync<PackagesViewModel>();
            // The package list may have been shown before the Navigated handler was attached, so
            // it is scanned here as well.
            session.Listen(session.Top);
            return session;
        }

        /// <summary>Waits until a view model of type T is on top (steps may go on in the background).</summary>
        public async Task<T> WaitForAsync<T>(int seconds = 20) where T : class
        {
            // The loop polls every 50 ms, so seconds × 20 tries is about the given number of
            // seconds: 400 tries for the default 20 s. It stops early when the app has failed or
            // when T is on top.
            for (var i = 0; i < seconds * 20 && Failure == null && !(Navigation?.CurrentViewModel is T); i++)
                await Task.Delay(50);
            if (Failure != null) throw new Exception("The app failed", Failure);
            // If T is still not on top, the exception names the current top view model and every
            // dialog seen so far, to show where the flow went instead.
            return Navigation.CurrentViewModel as T ?? throw new Exception($"{typeof(T).Name} is not on top: {Navigation.CurrentViewModel?.GetType().Name}; dialogs: {string.Join(" / ", Dialogs)}");
        }

        /// <summary>Runs a command as a button press does, and waits for it to finish.</summary>
        public async Task RunAsync(ICommand command, object parameter = null)
        {
            // An async command is awaited. A plain ICommand runs synchronously.
            if (command is IMvxAsyncCommand asyncCommand) await asyncCommand.ExecuteAsync(parameter);
            else command.Execute(parameter);
            // The 100 ms pause gives work the command started in the background time to move on
            // before Failure is checked.
            await Task.Delay(100);
            if (Failure != null) throw new Exception("The app failed", Failure);
        }

        /// <summary>
        /// Creates a package as the user does: extents around assets 1001 and 1002 of the gateway
        /// stand-in's seed data (EPSG:27700), both assets selected, a title; back on the package list.
        /// </summary>
        public async Task<PackagesViewModel> CreatePackageAsync(string title)
        {
            await RunAsync(((PackagesViewModel)Top).NewPackageCommand);
            var extents = await WaitForAsync<DefinePackageExtentsViewModel>();
            // The extent is a closed ring whose last point repeats the first: eastings 450000 to
            // 451700 and northings 199900 to 200200, in wkid 27700.
            extents.PackageExtents = "{\"rings\":[[[450000,199900],[451700,199900],[451700,200200],[450000,200200],[450000,199900]]],\"spatialReference\":{\"wkid\":27700}}";
            await RunAsync(extents.SubmitCommand);
            var select = await WaitForAsync<SelectPackageAssetsViewModel>();
            // The asset grid is filled asynchronously, so this waits up to 100 × 50 ms = 5 s for
            // it. Every listed row is then selected.
            for (var i = 0; i < 100 && select.GeotechnicalAssetsGrid.ItemsSource == null; i++) await Task.Delay(50);
            select.GeotechnicalAssetsGrid.SelectedItems = new ObservableCollection<object>(select.GeotechnicalAssetsGrid.ItemsSource.Cast<object>());
            await RunAsync(select.SubmitCommand);
            var details = await WaitForAsync<NewPackageDetailsViewModel>();
            // The title is written through reflection to the Value property of the first form
            // input, whatever its type.
            details.FormInputs[0].GetType().GetProperty("Value").SetValue(details.FormInputs[0], title);
            await RunAsync(details.SubmitCommand);
            return await WaitForAsync<PackagesViewModel>();
        }

        private void Listen(IMvxViewModel viewModel)
        {
            // A null view model gives an empty property array, so nothing is hooked.
            foreach (var property in viewModel?.GetType().GetProperties() ?? new System.Reflection.PropertyInfo[0])
            {
                if (property.GetValue(viewModel) is MvxInteraction<ConfirmationMessage> confirmation && !_listened.Contains(confirmation))
                {
                    _listened.Add(confirmation);
                    // Each confirmation message is recorded and answered with Answer as it stands
                    // when the dialog is raised. A test can therefore change Answer between steps.
                    confirmation.Requested += (sender, e) => { Dialogs.Add(e.Value.Message); e.Value.ConfirmationCallback(Answer); };
                }
                else if (property.GetValue(viewModel) is MvxInteraction<InformationMessage> information && !_listened.Contains(information))
                {
                    _listened.Add(information);
                    // Information dialogs are recorded and acknowledged at once.
                    information.Requested += (sender, e) => { Dialogs.Add(e.Value.Message); e.Value.Callback(); };
                }
            }
        }

        /// <summary>
        /// This holds every interaction already subscribed. A second handler on the same
        /// interaction would record and answer its dialog twice.
        /// </summary>
        private readonly HashSet<object> _listened = new HashSet<object>();

        private static string StartGateway()
        {
            // Port 0 makes the operating system choose a free port. The port is read, then the
            // listener is stopped so the gateway can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            // The gateway runs on a background thread, which does not keep the test process alive.
            new Thread(() => Gateway.Program.Main(new[] { "--urls", url })) { IsBackground = true }.Start();
            using (var client = new HttpClient())
            {
                // The loop tries /ping up to 100 times, 100 ms apart (about 10 s). Any HTTP
                // response, even an error status, counts as started; only a connection failure
                // surfaces as HttpRequestException and causes a retry.
                for (var i = 0; i < 100; i++)
                {
                    try
                    {
                        client.GetAsync(url + "/ping").GetAwaiter().GetResult();
                        return url;
                    }
                    catch (HttpRequestException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            throw new Exception("The gateway stand-in did not start");
        }
    }
}
