/*
 * Shows a live list of deliveries fed by a SignalR hub. The constructor builds the connection with
 * automatic reconnect, then starts Connect and a five-second watcher without awaiting either.
 * Connect opens the hub and registers the message handler that appends rows on the main thread.
 * The watcher restarts Connect when the hub is down and Continue is set, and Disconnect clears
 * Continue and stops the hub.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AspNetCore.SignalR.Client;
using GMobileLibrary.XamarinForms.Bases;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class LiveBookingViewModel : ViewModelBase
    {
        #region privates

        private readonly HubConnection hubConnection_;
        private readonly ObservableCollection<DeliveryDetail> deliveries_;
        private string connectionId;
        #endregion
        #region properties

        public ObservableCollection<DeliveryDetail> Deliveries => deliveries_;
        public ICommand RefreshCommand => new Command(async () =>
        {
            await RefreshCommandAsync();
        });

        /// <summary>
        /// Waits two seconds, then empties the list. Rows come back only as new hub messages
        /// arrive.
        /// </summary>
        public async Task RefreshCommandAsync()
        {
            IsBusy = true;
            await Task.Delay(2000);
            deliveries_.Clear();
            IsBusy = false;
        }
        #endregion
        #region constructor
        public LiveBookingViewModel()
        {
            hubConnection_ = new HubConnectionBuilder().WithUrl("http://hub.delivery-feed.example/generichub").WithAutomaticReconnect().Build();
            deliveries_ = new ObservableCollection<DeliveryDetail>();
            InitConnection();
        }
        #endregion

        #region methods
        
        public bool Continue { get; set; }

        public async void Connect()
        {
            // The watcher reconnects only while Continue is set; Disconnect clears it.
            Continue = true;
            // ContinueWith runs whether or not StartAsync faulted. A fault is only logged to the
            // console, and the handler is registered only when the hub reports a connection id.
            await hubConnection_.StartAsync().ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Console.WriteLine("There was an error opening the connection:{0}", task.Exception.GetBaseException());
                }
                if (hubConnection_.ConnectionId != null)
                {
                    // The handler of an earlier Connect is removed, so one message adds one row.
                    hubConnection_.Remove("ReceiveMessage");
                    hubConnection_.On<string, string>("ReceiveMessage", (user, message) =>
                    {
                        // Hub callbacks may run off the UI thread, so the change to the bound
                        // ObservableCollection is marshalled to the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The user and message arguments are not read. Each message adds one
                            // row with fixed sender fields and the current local time as the
                            // DeliveryDate text.
                            deliveries_.Add(new DeliveryDetail
                            {
                                FromContact = "+10000000000",
                                FromName = "Sample Sender",
                                DeliveryDate = DateTime.Now.ToString(),
                                FromAddress = "10 Sample Street Example Town .."
                            });
                        });
                    });
                }
            });
        }
        /// <summary>
        /// The watcher reads Continue before checking the hub state, so clearing it first keeps the
        /// stopped hub from being restarted on the next tick.
        /// </summary>
        public async void Disconnect()
        {
            Continue = false;
            await hubConnection_.StopAsync();
        }

        public async void InitConnection()
        {
            Connect();
            WatchConnection();
        }
        public async void WatchConnection()
        {
            // Returning true keeps the timer firing every five seconds, even after Disconnect.
            // Ticks after that only copy the hub's connection id.
            Device.StartTimer(new TimeSpan(0, 0, 5), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Connect is only retried when the hub is in none of the connected,
                    // reconnecting or connecting states, so a start already under way is not
                    // doubled, and not after Disconnect.
                    if (Continue && hubConnection_.State != HubConnectionState.Connected
                        && hubConnection_.State != HubConnectionState.Reconnecting
                        && hubConnection_.State != HubConnectionState.Connecting)
                    {
                        // While a reconnect is under way, this text is shown in place of the
                        // connection id. On a later tick with a live connection, it is replaced by
                        // the hub's id.
                        ConnectionId = $"Reconnecting at {DateTime.Now}";
                        Connect();
                        return;
                    }
                    ConnectionId =  hubConnection_.ConnectionId;
                });
                return true;
            });
        }
        public override string AppName { get; set; }

        public string ConnectionId
        {
            get => connectionId;
            set
            {
                connectionId = value;
                RaisePropertyChanged(() => ConnectionId);
            }
        }
        #endregion

        
    }

    public class DeliveryDetail
    {
        public long DeliveryId { get; set; }
        public string DeliveryDate { get; set; }
        public string FromName { get; set; }
        public string FromContact { get; set; }
        public string FromAddress { get; set; }

    }
}
