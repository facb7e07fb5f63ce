/*
 * Exposes the three chainage values of a LinkLocationsResult for binding. Each property reads and
 * writes straight through to the wrapped object and raises its change only when the value differs.
 * Replacing LinkLocationsResult through its setter raises only that property, not the chainages.
 */
using Cydaria.Cobalt.App.Models.Locations.NewLocation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations
{
    public class LinkLocationsResultViewModel : MvxViewModel
    {
        private LinkLocationsResult _linkLocationsResult;

        public LinkLocationsResult LinkLocationsResult
        {
            get => _linkLocationsResult;
            set => SetProperty(ref _linkLocationsResult, value);
        }

        public int? StartChainage
        {
            get => _linkLocationsResult.StartChainage;
            set
            {
                // Nullable comparison: null against null is equal and raises nothing, while null
                // against 0 counts as a change.
                if (value != _linkLocationsResult.StartChainage)
                {
                    _linkLocationsResult.StartChainage = value;
                    RaisePropertyChanged(() => StartChainage);
                }
            }
        }

        public int? MidChainage
        {
            get => _linkLocationsResult.MidChainage;
            set
            {
                if (value != _linkLocationsResult.MidChainage)
                {
                    _linkLocationsResult.MidChainage = value;
                    RaisePropertyChanged(() => MidChainage);
                }
            }
        }

        public int? EndChainage
        {
            get => _linkLocationsResult.EndChainage;
            set
            {
                if (value != _linkLocationsResult.EndChainage)
                {
                    _linkLocationsResult.EndChainage = value;
                    RaisePropertyChanged(() => EndChainage);
                }
            }
        }

        public LinkLocationsResultViewModel(LinkLocationsResult linkLocationsResult)
        {
            // Sets the field directly, so no notification is raised. The chainage getters need a
            // non-null result.
            _linkLocationsResult = linkLocationsResult;
        }
    }
}
