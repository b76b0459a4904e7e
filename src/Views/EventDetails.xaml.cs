/*
 * Shows one event's details in a Xamarin.Forms page. The constructor stores the event id, and
 * OnAppearing fetches the details from EventService while no event has been loaded yet. A
 * successful result fills the labels, the image and the HTML description view. A failure shows an
 * alert and pops the page, and a 401 logs the user out. The tap handlers share one guard flag and
 * open the check-in and order pages, while the status switch always snaps back to the server's
 * value.
 */
using System;
using Telrenex.Configuration;
using Telrenex.Helper;
using Telrenex.Helper.ApplicationConstants;
using Telrenex.Services;
using Telrenex.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventDetails : ContentPage

	{
		string eventId = "";
		/// <summary>
		/// Starts with a null event_id and is replaced by result.data on success, so coming back
		/// from a pushed page does not fetch again.
		/// </summary>
		Models.EventDetailModal.Data evnData = new Models.EventDetailModal.Data();
		/// <summary>
		/// Set before the first await and cleared after the push, so a second tap during the
		/// animation is ignored by either handler.
		/// </summary>
		bool isClicked = false;
		bool switchVal = false;
		public EventDetails(string eventId)
		{
			try
			{
				InitializeComponent();
				this.eventId = eventId;

			}
			catch (Exception)
			{

			}
		}
		protected override void OnAppearing()
		{
			if (evnData.event_id == null)
			{
				ShowLoading();
				getEventDetailsData();
			}
		}
		private async void getEventDetailsData()
		{
			if (Config.isInternetConnectedCheck())
			{
				// Clearing the flag here means the next offline visit shows the alert again.
				Constants.isOffline = false;
				EventDetailModal result = await EventService.GetEventDetailsData(eventId, Settings.userId);
				HideLoading();
				if (result == null || !result.status)
				{
					if (result != null)
					{
						// Replaces the main page with the login page and returns before the pop
						// below.
						if (result.status_code == 401)
						{
							await DisplayAlert("Telrenex", result.message, "OK");
							Settings.isLoggedIn = false;
							Application.Current.MainPage = new LoginPage();
							return;
						}
						else {
							await DisplayAlert("Telrenex", result.message, "OK");
						}
					}
					else {
						await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
					}
					await Navigation.PopAsync(true);
				}
				else
				{
					try
					{
						maing.IsVisible = true;

						evnData = result.data;

						evImg.Source = evnData.image;
						lblEvName.Text = evnData.event_name;
						lblType.Text = evnData.event_type;
						lblDt.Text = evnData.start_date + " - " + evnData.end_date;
						// Only the exact string "Live" turns the switch on.
						switchVal = evnData.event_status.Equals("Live") ? true : false;
						switchStatus.IsToggled = switchVal;
						lblTime.Text = evnData.start_time + " - " + evnData.end_time;
						lblAttende.Text = "" + evnData.attendees;
						lblTicket.Text = "/" + evnData.total_ticket_qty;
						lblEvnLoc.Text = evnData.event_location;
						lblPrice.Text = evnData.price;
						lblSales.Text = evnData.sales;

						lblAttende2.Text = "" + evnData.attendees;
						lblTicket2.Text = "/" + evnData.total_ticket_qty;
						var source = new HtmlWebViewSource();
						source.Html = "<html><body>" + evnData.description + "</body></html>";
						wbDes.Source = source;

					}
					catch (Exception)
					{
					}
				}


			}
			else {
				// On the first offline attempt the page alerts and then pops; once flagged, later
				// attempts pop without an alert.
				if (Constants.isOffline)
				{
					await Navigation.PopAsync(true);
				}
				else {
					Constants.isOffline = true;
					await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
					HideLoading();
					await Navigation.PopAsync(true);
				}

			}
		}
		void ShowLoading()
		{
			loadingPopup.IsVisible = true;
			DimBackground.IsVisible = true;
		}

		void HideLoading()
		{
			loadingPopup.IsVisible = false;
			DimBackground.IsVisible = false;
		}
		async void CheckIn_Tapped(System.Object sender, System.EventArgs e)
		{
			if (isClicked)
			{
				return;
			}
			isClicked = true;
			await Config.AnimateControl(sender as Image);
			await Navigation.PushAsync(new CheckInList(eventId,lblEvName.Text,lblDt.Text));
			isClicked = false;
		}
		async void ViewOrder_Tapped(System.Object sender, System.EventArgs e)
		{
			if (isClicked)
			{
				return;
			}
			isClicked = true;
			await Config.AnimateControl(sender as Image);
			await Navigation.PushAsync(new EventOrder(eventId));
			isClicked = false;
		}

		void switchStatus_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
		{
			// Undoes any user toggle by forcing the switch back to switchVal, so the switch works
			// as a read-only status display.
			switchStatus.IsToggled = switchVal;
		}
	}
}
