// Stand-in for MvvmCross.Navigation with a presenter that keeps a stack of view models in
// place of the frame of pages. Navigate builds a new view model through the IoC, prepares it
// with the very parameter object, awaits Initialize, then shows it (ViewDisappeared on the one
// left, ViewAppearing and ViewAppeared on the new one). Close goes back to the previous one.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;
        Task<bool> Close(IMvxViewModel viewModel);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxIoCProvider _ioCProvider;
        private readonly object _lock = new object();
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();

        public MvxNavigationService(IMvxIoCProvider ioCProvider)
        {
            _ioCProvider = ioCProvider;
        }

        /// <summary>Raised when a view model comes on screen (by Navigate or Close), before its ViewAppearing, as a view binds to it.</summary>
        public event EventHandler Navigated;

        /// <summary>The view models shown, the first one at index 0 and the one on screen last.</summary>
        public IReadOnlyList<IMvxViewModel> Stack
        {
            get
            {
                lock (_lock)
                {
                    return _stack.ToArray();
                }
            }
        }

        /// <summary>The view model on screen, or null before the first navigation.</summary>
        public IMvxViewModel CurrentViewModel
        {
            get
            {
                lock (_lock)
                {
                    return _stack.Count == 0 ? null : _stack[_stack.Count - 1];
                }
            }
        }

        public async Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            var viewModel = (TViewModel)_ioCProvider.IoCConstruct(typeof(TViewModel));
            viewModel.Prepare();
            await viewModel.Initialize();
            Show(viewModel);
            return true;
        }

        public async Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (TViewModel)_ioCProvider.IoCConstruct(typeof(TViewModel));
            viewModel.Prepare();
            viewModel.Prepare(param);
            await viewModel.Initialize();
            Show(viewModel);
            return true;
        }

        /// <summary>Goes back one view model; does nothing unless the one given is on screen and has one before it.</summary>
        public Task<bool> Close(IMvxViewModel viewModel)
        {
            IMvxViewModel previous;
            lock (_lock)
            {
                if (_stack.Count < 2 || !ReferenceEquals(_stack[_stack.Count - 1], viewModel))
                    return Task.FromResult(false);
                _stack.RemoveAt(_stack.Count - 1);
                previous = _stack[_stack.Count - 1];
            }
            viewModel.ViewDisappeared();
            Navigated?.Invoke(this, EventArgs.Empty);
            previous.ViewAppearing();
            previous.ViewAppeared();
            return Task.FromResult(true);
        }

        private void Show(IMvxViewModel viewModel)
        {
            IMvxViewModel left;
            lock (_lock)
            {
                left = _stack.Count == 0 ? null : _stack[_stack.Count - 1];
                _stack.Add(viewModel);
            }
            left?.ViewDisappeared();
            Navigated?.Invoke(this, EventArgs.Empty);
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
        }
    }
}
