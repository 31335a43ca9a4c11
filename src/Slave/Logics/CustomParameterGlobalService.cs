/*
 * Keeps one settings row per CustomParameterType, keyed by the enum's byte value. Every read goes
 * through FirstOrCreate, which inserts and saves a default row at once if none exists. Update and
 * IncreaseVersion only change fields on the returned object, so their changes persist when the
 * caller saves.
 */
using Sellerix.Probability.Common.Enums;
using Sellerix.Probability.DAL.Models;
using Sellerix.Probability.DAL.Repository.Base;
using System;
using System.Globalization;

namespace Sellerix.Probability.GlobalServices.Logics
{
    public static class CustomParameterGlobalService
    {
        /// <summary>
        /// Unlike IncreaseVersion, this leaves ChangedAt untouched.
        /// </summary>
        public static void Update(IProbabilityRepositoryLibrary repo, CustomParameterType customParameterType, string value)
        {
            var customParameter = FirstOrCreate(repo, customParameterType);
            customParameter.Value = value;
        }

        public static int IncreaseVersion(IProbabilityRepositoryLibrary repo, CustomParameterType customParameterType) => IncreaseVersion(FirstOrCreate(repo, customParameterType));

        /// <summary>
        /// A missing row is created and saved immediately, so even a read-only caller such as
        /// ProbabilityLogic.UpdateCache can write a row.
        /// </summary>
        public static CustomParameter FirstOrCreate(IProbabilityRepositoryLibrary repo, CustomParameterType parameterType)
        {
            var customParameter = repo.Get<ICustomParameterRepository>().Find((byte)parameterType);
            return customParameter ?? CreateDefaultAndSave(repo, parameterType);
        }

        private static CustomParameter CreateDefaultAndSave(IProbabilityRepositoryLibrary repo, CustomParameterType parameterType)
        {
            var customParameter = CreateDefault(repo, parameterType);
            repo.BaseContext.SaveChanges();
            return customParameter;
        }

        private static CustomParameter CreateDefault(IProbabilityRepositoryLibrary repo, CustomParameterType parameterType)
        {
            var customParameter = CreateDefault(parameterType);
            repo.Get<ICustomParameterRepository>().Add(customParameter);
            return customParameter;
        }

        /// <summary>
        /// Version starts at "0", written in invariant culture so that int.Parse reads it back; the
        /// first IncreaseVersion therefore yields 1. FileName and any other type start empty.
        /// </summary>
        private static CustomParameter CreateDefault(CustomParameterType parameterType)
        {
            string value;
            switch (parameterType)
            {
                case CustomParameterType.Version:
                    value = 0.ToString(CultureInfo.InvariantCulture);
                    break;

                case CustomParameterType.FileName:
                default:
                    value = string.Empty;
                    break;
            }
            return new CustomParameter((byte)parameterType, value, DateTime.UtcNow);
        }

        /// <summary>
        /// A value that is not an integer counts as 0: "abc" becomes 1 and "4" becomes 5. The new
        /// number is returned so the caller can tag the cache with it.
        /// </summary>
        private static int IncreaseVersion(CustomParameter customParameter)
        {
            if (!int.TryParse(customParameter.Value, out var version))
            {
                version = 0;
            }
            version++;
            customParameter.Value = version.ToString(CultureInfo.InvariantCulture);
            customParameter.ChangedAt = DateTime.UtcNow;
            return version;
        }
    }
}
