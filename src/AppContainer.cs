/*
 * Keeps one static Autofac container that RegisterDependencies builds and both Resolve overloads
 * read, so resolving before the build throws. The three services are shared single instances. The
 * view models are created anew on each resolve.
 */
using Autofac;
using SeltaRex.Contracts.Services;
using SeltaRex.Services;
using SeltaRex.ViewModels;
using System;

namespace SeltaRex
{
    public class AppContainer
    {
        private static IContainer? container;
        public static void RegisterDependencies()
        {
            var builder = new ContainerBuilder();

            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<LocalDataService>().As<IDataService>().SingleInstance();
            builder.RegisterType<MessageService>().As<IMessageService>().SingleInstance();
            // No lifetime is given here, so Autofac's default of a new instance per resolve
            // applies.
            builder.RegisterType<MainWindowViewModel>();
            builder.RegisterType<EditScenarioWindowViewModel>().InstancePerDependency();
            builder.RegisterType<ConfirmationDialogViewModel>().InstancePerDependency();
            builder.RegisterType<EditDialogWindowViewModel>().InstancePerDependency();
            builder.RegisterType<FilePickerViewModel>().InstancePerDependency();

            container = builder.Build();
        }

        public static object Resolve(Type typeName)
        {
            if (container is null)
            {
                throw new Exception("Dependency container not initialized.");
            }

            return container.Resolve(typeName);
        }

        public static T Resolve<T>()
        {
            if (container is null)
            {
                throw new Exception("Dependency container not initialized.");
            }
            // This child scope is disposed when the method returns, along with any disposable
            // instance it created; single-instance services still come from the root container.
            using var scope = container.BeginLifetimeScope();
            return (T)scope.Resolve(typeof(T));
        }
    }
}
