/*
 * Wraps a NewLocationNavParam in an MvvmCross view model so a view can bind its
 * CreateSlopeGeometry flag, with writes going straight into the wrapped object.
 */
using Cydaria.Cobalt.App.Models.Locations.NewLocation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Locations.NewLocation
{
    public class NewLocationNavParamViewModel : MvxViewModel
    {
        public NewLocationNavParam Parameters { get; set; }

        public bool CreateSlopeGeometry
        {
            get
            {
                return Parameters.CreateSlopeGeometry;
            }
            set
            {
                // Only a real change writes through and raises the change notification, so
                // repeated identical writes stay silent.
                if (value != Parameters.CreateSlopeGeometry)
                {
                    Parameters.CreateSlopeGeometry = value;
                    RaisePropertyChanged("CreateSlopeGeometry");
                }
            }
        }

        public NewLocationNavParamViewModel(NewLocationNavParam parameters)
        {
            Parameters = parameters;
        }
    }
}
