/*
 * Turns ids into display names by running one lookup query per call and reading a single name
 * field from the result. A missing id or a query that returns null gives string.Empty, so callers
 * can bind the result without null checks. Nothing is cached, so each call costs a separate query.
 */
using LorreLor.Queries;

namespace LorreLor.Mappers
{
    public class TranslationMapper
    {
        /// <summary>
        /// The IMO text is passed to ShipQuery unchecked, even when null or blank. Only a null ship
        /// yields string.Empty.
        /// </summary>
        public static string GetVesselName(string imo)
        {
            var ship = new ShipQuery
            {
                Imo = imo
            }.Execute();

            if (ship == null)
            {
                return string.Empty;
            }

            return ship.ShipName;
        }

        /// <summary>
        /// Without a template id no query runs at all, and an id that finds no template also yields
        /// string.Empty.
        /// </summary>
        public static string GetTemplateName(int? templateId)
        {
            if (!templateId.HasValue)
            {
                return string.Empty;
            }
            var template = new TemplateQuery
            {
                TemplateId = templateId.Value
            }.Execute();

            if (template == null)
            {
                return string.Empty;
            }

            return template.TemplateName;
        }

        /// <summary>
        /// Same pattern as GetTemplateName, with OilMajorQuery and its OilMajorName field.
        /// </summary>
        public static string GetOilMajorName(int? oilMajorId)
        {
            if (!oilMajorId.HasValue)
            {
                return string.Empty;
            }

            var oilMajor = new OilMajorQuery
                               {OilMajorId = oilMajorId.Value}.Execute();

            if (oilMajor == null)
            {
                return string.Empty;
            }

            return oilMajor.OilMajorName;
        }

        /// <summary>
        /// The query's property is spelled PscOrganistationId, and this method fills that property
        /// from organisationId.
        /// </summary>
        public static string GetPscOrganisationName(int? organisationId)
        {
            if (!organisationId.HasValue)
            {
                return string.Empty;
            }

            var pscOrganisation = new PscOrganisationQuery
                               { PscOrganistationId = organisationId.Value }.Execute();

            if (pscOrganisation == null)
            {
                return string.Empty;
            }

            return pscOrganisation.PscOrganisationName;
        }

        /// <summary>
        /// Same pattern, using PscAuthorityQuery and returning its PscAuthorityName.
        /// </summary>
        public static string GetPscAuthorityName(int? authorityId)
        {
            if (!authorityId.HasValue)
            {
                return string.Empty;
            }

            var pscAuthority = new PscAuthorityQuery
                               { PscAuthorityId = authorityId.Value }.Execute();

            if (pscAuthority == null)
            {
                return string.Empty;
            }

            return pscAuthority.PscAuthorityName;
        }

        /// <summary>
        /// A null status id gives string.Empty without querying. Otherwise StatusQuery supplies
        /// StatusName.
        /// </summary>
        public static string GetStatusName(int? statusId)
        {
            if (!statusId.HasValue)
            {
                return string.Empty;
            }
            var status = new StatusQuery
                                        { StatusId = statusId.Value }.Execute();

            if (status == null)
            {
                return string.Empty;
            }

            return status.StatusName;
        }
    }
}
