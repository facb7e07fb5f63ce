/*
 * A nullable-Guid form input whose choices are the off-network reasons from the service, ordered
 * by Name. The list is fetched once in the constructor. Validation, edit state and saving come
 * from FormInputViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Cydaria.Cobalt.App.Services.OffNetworkReasons;
using Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs
{
    public class FormOffNetworkReasonViewModel : FormInputViewModel<Guid?>
    {
        private IEnumerable<OffNetworkReason> _offNetworkReasons;
        private readonly IOffNetworkReasonsService _offNetworkReasonsService;

        public IEnumerable<OffNetworkReason> OffNetworkReasons
        {
            get => _offNetworkReasons;
            set => SetProperty(ref _offNetworkReasons, value);
        }

        public FormOffNetworkReasonViewModel(IOffNetworkReasonsService offNetworkReasonsService, string attributeName, bool isRequired, Action<Guid?> saveValue = null, IEnumerable<ValidationAttribute> validators = null) : base(attributeName, isRequired, saveValue, validators)
        {
            _offNetworkReasonsService = offNetworkReasonsService;
            OffNetworkReasons = _offNetworkReasonsService.GetOffNetworkReasons();
            // OrderBy is deferred in LINQ, so the sort runs again each time OffNetworkReasons is
            // enumerated. Both assignments raise change notifications before any view is bound.
            OffNetworkReasons = OffNetworkReasons.OrderBy(o => o.Name);
        }
    }
}
