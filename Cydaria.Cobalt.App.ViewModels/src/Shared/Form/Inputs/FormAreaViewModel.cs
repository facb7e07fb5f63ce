/*
 * A nullable-Guid form input whose choices are the areas returned by the areas service. The list
 * is fetched once in the constructor. Validation, edit state and saving all come from
 * FormInputViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Cydaria.Cobalt.App.Services.Areas;
using Cydaria.Cobalt.SDK.Models.Network.Areas;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs
{
    public class FormAreaViewModel : FormInputViewModel<Guid?>
    {
        private IEnumerable<Area> _areas;
        private readonly IAreasService _areasService;

        public IEnumerable<Area> Areas
        {
            get => _areas;
            set => SetProperty(ref _areas, value);
        }

        public FormAreaViewModel(IAreasService areasService, string attributeName, bool isRequired, Action<Guid?> saveValue = null, IEnumerable<ValidationAttribute> validators = null) : base(attributeName, isRequired, saveValue, validators)
        {
            _areasService = areasService;
            // The list is not refreshed later. A new instance is needed to see changed areas.
            Areas = _areasService.GetAreas();
        }
    }
}
