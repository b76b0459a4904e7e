/*
 * Holds one menu entry's id, title, image, target page type and text colour. Only textColor raises
 * PropertyChanged when set, so a bound view refreshes the colour at runtime but not the other
 * values.
 */
using System;
using Xamarin.Forms;
using System.ComponentModel;
using Telrenex.Enumration;
using static Telrenex.Enumration.Enumration;

namespace Telrenex.Views
{
    public class MenuMasterPageMenuItem : INotifyPropertyChanged
    {
        public Telrenex.Enumration.Enumration.MenuItems _Id;
        public string _Title = "Events";
        public ImageSource _ImagePath;
        public Type _TargetType;
        public Xamarin.Forms.Color _textColor;

        public MenuMasterPageMenuItem()
        {
            // Entries that are not given another target type open MenuMasterPageDetail.
            TargetType = typeof(MenuMasterPageDetail);
        }

        public MenuItems Id
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public ImageSource ImagePath
        {
            get;
            set;
        }

        public Type TargetType
        {
            get;
            set;
        }

        public Color textColor
        {
            get
            {
                return _textColor;
            }
            set
            {
                _textColor = value;
                // The string must match the property name exactly, or bindings to textColor will
                // not refresh.
                NotifyPropertyChanged("textColor");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
