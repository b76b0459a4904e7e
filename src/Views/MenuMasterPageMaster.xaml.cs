/*
 * Builds a menu page whose constructor loads the XAML, binds it to a private view model and then
 * exposes the XAML list view through a public field. The view model holds a fixed collection of
 * five menu entries, each with an enum id, icon file, title, text color and the page type it is
 * linked to.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Telrenex.Enumration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MenuMasterPageMaster : ContentPage {
		/// <summary>
		/// Holds the same list view that the XAML defines, so code outside the page can reach it;
		/// it is assigned only in the constructor.
		/// </summary>
		public ListView ListView;

		public MenuMasterPageMaster ()
		{
			InitializeComponent ();

			BindingContext = new MenuMasterPageMasterViewModel ();
            // This must follow InitializeComponent, which creates MenuItemsListView from the XAML;
            // if it were assigned earlier, the field would hold null.
            ListView = MenuItemsListView;
        }

        class MenuMasterPageMasterViewModel : INotifyPropertyChanged {
			public ObservableCollection<MenuMasterPageMenuItem> MenuItems { get; set; }
			
			public MenuMasterPageMasterViewModel ()
			{
				MenuItems = new ObservableCollection<MenuMasterPageMenuItem> (new[] {
                    new MenuMasterPageMenuItem {
                        // This first entry is the only one with a text color that differs from the
                        // other four entries.
                        Id = Enumration.Enumration.MenuItems.Events,
						ImagePath = "menu_events.png",
                        Title = "Events",
                        textColor = Color.FromHex("#FFFFFF"),
                        TargetType = typeof (Events)
					},
                    new MenuMasterPageMenuItem {
                        Id = Enumration.Enumration.MenuItems.Contacts,
                        ImagePath = "menu_contact.png",
                        Title = "Contact",
                        textColor = Color.FromHex("#63687B"),
                        TargetType = typeof (Contacts)
                    },
                    new MenuMasterPageMenuItem {
                        Id = Enumration.Enumration.MenuItems.About,
						ImagePath = "menu_about.png",
                        Title = "About",
                        textColor = Color.FromHex("#63687B"),
                        TargetType = typeof (AboutUs)
					},
                     new MenuMasterPageMenuItem {
                        Id = Enumration.Enumration.MenuItems.Profile,
                        ImagePath = "menu_profile.png",
                        Title = "Profile",
                        textColor = Color.FromHex("#63687B"),
                        TargetType = typeof (Profile)
                    },
					new MenuMasterPageMenuItem {
                        Id = Enumration.Enumration.MenuItems.Logout,
						ImagePath = "menu_logout.png",
                        Title = "Logout",
                        textColor = Color.FromHex("#63687B"),
                        TargetType = typeof (EventDetails)
					},
				});
			}
			#region INotifyPropertyChanged Implementation
			public event PropertyChangedEventHandler PropertyChanged;
			void OnPropertyChanged ([CallerMemberName] string propertyName = "")
			{
				// With no subscribers the event is null, and invoking it would throw a
				// NullReferenceException, so the method returns early.
				if (PropertyChanged == null)
					return;
				
				PropertyChanged (this, new PropertyChangedEventArgs (propertyName));
			}
			#endregion
		}
	}
}
