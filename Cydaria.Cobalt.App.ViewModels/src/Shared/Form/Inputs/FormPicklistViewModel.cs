/*
 * A picklist field holding a Guid? value. Its constructor fetches one group's entries from the
 * picklists service, filters them and sorts them once. ClearCommand resets the value to null
 * through the base Value setter, which revalidates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs
{
    public class FormPicklistViewModel : FormInputViewModel<Guid?>
    {
        private IEnumerable<Picklist> _picklists;
        private readonly IPicklistsService _picklistsService;

        public IEnumerable<Picklist> Picklists
        {
            get => _picklists;
            set => SetProperty(ref _picklists, value);
        }

        public IMvxCommand ClearCommand { get; private set; }

        /// <summary>
        /// Loads one picklist group, drops any values listed in ignoreValues, then sorts the rest.
        /// </summary>
        public FormPicklistViewModel(string picklistGroup, IPicklistsService picklistsService, string attributeName, bool isRequired = false, Action<Guid?> saveValue = null, IEnumerable<ValidationAttribute> validators = null, IEnumerable<string> ignoreValues = null, bool isReadOnly = false) : base(attributeName, isRequired, saveValue, validators, isReadOnly)
        {
            _picklistsService = picklistsService;
            Picklists = _picklistsService.GetPicklists(picklistGroup);

            if (ignoreValues != null && ignoreValues.Any())
            {
                // Entries are dropped only when their Value string exactly equals an ignored one.
                // The filter runs lazily until the ToList calls below.
                Picklists = Picklists.Where((p) => !ignoreValues.Contains(p.Value));
            }

            // A null result from the service skips sorting, so Picklists stays null.
            if (Picklists != null)
            {
                // Order as a number if numeric, alphanumerically otherwise
                if (Picklists.FirstOrDefault(p => !IsNumeric(p.Value)) != null)
                {
                    // A single non-numeric value makes the whole list sort as strings, so "10"
                    // comes before "9".
                    Picklists = Picklists.OrderBy(p => p.Value).ToList();
                }
                else
                {
                    // Sorting by length first gives numeric order for plain non-negative integers.
                    // For example, "9", "10" and "2" become "2", "9" and "10". A negative such as
                    // "-5" has length 2, so it lands after "3".
                    Picklists = Picklists.OrderBy(p => p.Value.Length).ThenBy(p => p.Value).ToList();
                }
            }

            ClearCommand = new MvxCommand(() =>
            {
                Clear();
            });
        }

        public void Clear()
        {
            // Value triggers validation even if the field was never touched, so a required
            // picklist shows its required error right after clearing.
            Value = null;
        }

        /// <summary>
        /// Values that do not fit an int, such as decimals, count as non-numeric.
        /// </summary>
        private static bool IsNumeric(string value)
        {
            // A null or empty value also fails the parse, which forces the string ordering.
            return int.TryParse(value, out int outValue);
        }
    }
}
