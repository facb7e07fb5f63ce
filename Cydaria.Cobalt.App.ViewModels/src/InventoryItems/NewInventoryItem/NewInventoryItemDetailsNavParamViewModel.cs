/*
 * Wraps a NewInventoryItemDetailsNavParam as a bindable view model: five bool properties read
 * straight from Parameters and write back into it, so whatever a view toggles lands on the
 * parameter object the constructor received. Each setter compares first and raises a change
 * notification only when the value really differs, which keeps two-way bindings from looping.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem
{
    public class NewInventoryItemDetailsNavParamViewModel : MvxViewModel
    {
        /// <summary>
        /// Every property getter reads through this, so it must be non-null before a view binds;
        /// replacing it raises no change notification for the five properties, so bound views keep
        /// showing the old values until something else refreshes them.
        /// </summary>
        public NewInventoryItemDetailsNavParam Parameters { get; set; }


        public bool CreateStartSlopeGeometry
        {
            get => this.Parameters.CreateStartSlopeGeometry;
            set
            {
                // Same pattern in all five setters: setting true when the parameter already holds
                // true writes nothing and raises nothing.
                if (value != this.Parameters.CreateStartSlopeGeometry)
                {
                    this.Parameters.CreateStartSlopeGeometry = value;
                    this.RaisePropertyChanged(nameof(this.CreateStartSlopeGeometry));
                }
            }
        }

        public bool CreateMidSlopeGeometry
        {
            get => this.Parameters.CreateMidSlopeGeometry;
            set
            {
                if (value != this.Parameters.CreateMidSlopeGeometry)
                {
                    this.Parameters.CreateMidSlopeGeometry = value;
                    this.RaisePropertyChanged(nameof(this.CreateMidSlopeGeometry));
                }
            }
        }

        public bool CreateEndSlopeGeometry
        {
            get => this.Parameters.CreateEndSlopeGeometry;
            set
            {
                if (value != this.Parameters.CreateEndSlopeGeometry)
                {
                    this.Parameters.CreateEndSlopeGeometry = value;
                    this.RaisePropertyChanged(nameof(this.CreateEndSlopeGeometry));
                }
            }
        }

        public bool CreateEnd
        {
            get => this.Parameters.CreateEnd;
            set
            {
                if (value != this.Parameters.CreateEnd)
                {
                    this.Parameters.CreateEnd = value;
                    this.RaisePropertyChanged(nameof(this.CreateEnd));
                }
            }
        }

        public bool IsLocatedByMidPoint
        {
            get => this.Parameters.IsLocatedByMidPoint;
            set
            {
                if (value != this.Parameters.IsLocatedByMidPoint)
                {
                    this.Parameters.IsLocatedByMidPoint = value;
                    this.RaisePropertyChanged(nameof(this.IsLocatedByMidPoint));
                }
            }
        }
        

        public NewInventoryItemDetailsNavParamViewModel(NewInventoryItemDetailsNavParam parameters)
        {
            this.Parameters = parameters;
        }
    }
}
