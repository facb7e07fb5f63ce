/*
 * Wraps a NewConditionItemDetailsNavParam so that its five boolean flags can be bound from a view.
 * Each property reads straight from Parameters and writes back to it, raising a change notice only
 * when the value actually differs. No other state is kept, so Parameters must be set (normally by
 * the constructor) before any property is read.
 */
using Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem
{
    public class NewConditionItemDetailsNavParamViewModel : MvxViewModel
    {
        /// <summary>
        /// The object whose fields the properties below read and write; the view model keeps no
        /// values of its own.
        /// </summary>
        public NewConditionItemDetailsNavParam Parameters { get; set; }

        /// <summary>
        /// Every flag below follows this pattern: comparing before writing means that setting true
        /// twice raises one notice, not two, and the lambda names the property for
        /// RaisePropertyChanged.
        /// </summary>
        public bool CreateStartSlopeGeometry
        {
            get => Parameters.CreateStartSlopeGeometry;
            set
            {
                if (value != Parameters.CreateStartSlopeGeometry)
                {
                    Parameters.CreateStartSlopeGeometry = value;
                    RaisePropertyChanged(() => CreateStartSlopeGeometry);
                }
            }
        }
        public bool CreateMidSlopeGeometry
        {
            get => Parameters.CreateMidSlopeGeometry;
            set
            {
                if (value != Parameters.CreateMidSlopeGeometry)
                {
                    Parameters.CreateMidSlopeGeometry = value;
                    RaisePropertyChanged(() => CreateMidSlopeGeometry);
                }
            }
        }

        public bool CreateEndSlopeGeometry
        {
            get => Parameters.CreateEndSlopeGeometry;
            set
            {
                if (value != Parameters.CreateEndSlopeGeometry)
                {
                    Parameters.CreateEndSlopeGeometry = value;
                    RaisePropertyChanged(() => CreateEndSlopeGeometry);
                }
            }
        }

        public bool CreateEnd
        {
            get => Parameters.CreateEnd;
            set
            {
                if (value != Parameters.CreateEnd)
                {
                    Parameters.CreateEnd = value;
                    RaisePropertyChanged(() => CreateEnd);
                }
            }
        }

        public bool IsLocatedByMidPoint
        {
            get => Parameters.IsLocatedByMidPoint;
            set
            {
                if (value != Parameters.IsLocatedByMidPoint)
                {
                    Parameters.IsLocatedByMidPoint = value;
                    RaisePropertyChanged(() => IsLocatedByMidPoint);
                }
            }
        }

        public NewConditionItemDetailsNavParamViewModel(NewConditionItemDetailsNavParam parameters)
        {
            Parameters = parameters;
        }
    }
}
