/*
 * Wraps an SDK Location for binding. Location and Type are held with SetProperty, while the
 * remaining properties read from and write to the wrapped object directly. Each pass-through
 * setter writes and raises change notification only when the new value differs from the stored
 * one, so assigning an equal value does nothing.
 */
using System;
using MvvmCross.ViewModels;
using Cydaria.Cobalt.SDK.Models.Network.Locations;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Locations
{
    public class LocationViewModel : MvxViewModel
    {
        private Location _location;
        private string _type;

        /// <summary>
        /// Replacing the object here raises a change for Location only; the pass-through properties
        /// read the new object at once but raise no notifications of their own.
        /// </summary>
        public Location Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        /// <summary>
        /// Like every pass-through property, this dereferences _location, so a Location must be
        /// present before it is read or written.
        /// </summary>
        public string Description
        {
            get => _location.Description;
            set
            {
                // Comparing first means that setting the same text again neither writes nor
                // notifies.
                if (value != _location.Description)
                {
                    _location.Description = value;
                    RaisePropertyChanged(nameof(Description));
                }
            }
        }

        public Guid? ReferenceDirection
        {
            get => _location.ReferenceDirection;
            set
            {
                if (value != _location.ReferenceDirection)
                {
                    _location.ReferenceDirection = value;
                    RaisePropertyChanged(nameof(ReferenceDirection));
                }
            }
        }

        public string ReferenceNonGps
        {
            get => _location.ReferenceNonGps;
            set
            {
                if (value != _location.ReferenceNonGps)
                {
                    _location.ReferenceNonGps = value;
                    RaisePropertyChanged(nameof(ReferenceNonGps));
                }
            }
        }


        /// <summary>
        /// Nullable decimal equality compares by value, so assigning 1.00 over a stored 1.0 counts
        /// as equal and the stored 1.0 is kept.
        /// </summary>
        public decimal? ReferenceDistance
        {
            get => _location.ReferenceDistance;
            set
            {
                if (value != _location.ReferenceDistance)
                {
                    _location.ReferenceDistance = value;
                    RaisePropertyChanged(nameof(ReferenceDistance));
                }
            }
        }


        public decimal? RoadChainage
        {
            get => _location.RoadChainage;
            set
            {
                if (value != _location.RoadChainage)
                {
                    _location.RoadChainage = value;
                    RaisePropertyChanged(nameof(RoadChainage));
                }
            }
        }

        public decimal? GpsEasting
        {
            get => _location.GpsEasting;
            set
            {
                if (value != _location.GpsEasting)
                {
                    _location.GpsEasting = value;
                    RaisePropertyChanged(nameof(GpsEasting));
                }
            }
        }

        public decimal? GpsNorthing
        {
            get => _location.GpsNorthing;
            set
            {
                if (value != _location.GpsNorthing)
                {
                    _location.GpsNorthing = value;
                    RaisePropertyChanged(nameof(GpsNorthing));
                }
            }
        }

        /// <summary>
        /// Assigns the field directly, so construction raises no change notifications.
        /// </summary>
        public LocationViewModel(Location location)
        {
            _location = location;
        }
    }
}
