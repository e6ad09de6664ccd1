// Stand-in for the market-data API server: answers a getData Query from the data folder. Each
// QueryDate gets its Result, or an ApiErrors code is set on the level where the request fails
// (query: method, item: identifier, field: field/modifier/filter/permission, date: date/no data).
using System;
using System.Collections.Generic;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;

namespace TalvelixApiServer
{
    public class QueryProcessor
    {
        private static readonly string[] SELECTOR_TYPES = { ApiMethodDefinition.ID_TYPE_DATATYPE, Identifier.RANK, Identifier.RANKTYPE, Identifier.INSTRUMENTTYPE };

        private readonly ServerData m_data;
        private readonly UserAccount m_user;
        private readonly DateTime? m_latestDataDate;

        public QueryProcessor(ServerData data, UserAccount user)
        {
            m_data = data;
            m_user = user;
            foreach (DataValue value in data.Values)
            {
                if (value.Date.HasValue && (!m_latestDataDate.HasValue || value.Date > m_latestDataDate))
                {
                    m_latestDataDate = value.Date;
                }
            }
        }

        public void Process(Query query)
        {
            ApiMethodDefinition method = m_data.FieldConfig == null ? null
                : m_data.FieldConfig.MethodDefinitions.findDataDefinitionSet(query.MethodName ?? string.Empty);
            if (method == null)
            {
                query.Errors.Add(ApiErrors.ERROR_CODE_INAPPLICABLE_METHOD);
                return;
            }
            foreach (QueryItem item in query.Items)
            {
                processItem(method, item);
            }
        }

        private void processItem(ApiMethodDefinition method, QueryItem item)
        {
            ApiDataDefinition definition = method.findDataDefinition(item);
            if (definition == null)
            {
                item.Errors.Add(ApiErrors.ERROR_CODE_INVALID_ID_TYPE);
                return;
            }
            int rank = 0;
            string rankText = identifier(item, Identifier.RANK);
            if (rankText != null && (!int.TryParse(rankText, out rank) || rank < 1 || (definition.MaxRank > 0 && rank > definition.MaxRank)))
            {
                item.Errors.Add(ApiErrors.ERROR_CODE_INVALID_RANK);
                return;
            }
            List<Instrument> found = rankText != null ? search(item) : matches(item);
            if (rankText != null)
            {
                found = found.Count >= rank ? new List<Instrument> { found[rank - 1] } : new List<Instrument>();
                if (found.Count == 0)
                {
                    item.Errors.Add(ApiErrors.ERROR_CODE_NO_DATA);
                    return;
                }
            }
            if (found.Count == 0)
            {
                item.Errors.Add(ApiErrors.ERROR_CODE_NOT_FOUND);
                return;
            }
            if (found.Count > 1)
            {
                item.Errors.Add(ApiErrors.ERROR_CODE_AMBIGUOUS_IDENTIFIER);
                return;
            }
            foreach (QueryField field in item.Fields)
            {
                processField(method, definition, found[0], field);
            }
        }

        private void processField(ApiMethodDefinition method, ApiDataDefinition definition, Instrument instrument, QueryField field)
        {
            // the RTD server sends a field without its namespace ("DXLID" of "Search.DXLID"): the data definition has it
            ApiProperty property = field.Name == null ? null
                : definition.Properties.Find(field.Name) ?? definition.Properties.Find(definition.Namespace + "." + field.Name);
            if (property == null)
            {
                field.Errors.Add(ApiErrors.ERROR_CODE_INVALID_FIELD);
                return;
            }
            if (!string.IsNullOrEmpty(field.Modifier) && !property.supportsModifier(nameOf(field.Modifier)))
            {
                field.Errors.Add(ApiErrors.ERROR_CODE_INVALID_MODIFIER);
            }
            if (!string.IsNullOrEmpty(field.Filter))
            {
                int code = filterError(property, field.Filter);
                if (code >= 0) field.Errors.Add(code);
            }
            if (!permitted(property.Category))
            {
                field.Errors.Add(ApiErrors.ERROR_CODE_NO_PERMISSION);
            }
            if (field.HasErrors)
            {
                return;
            }
            foreach (QueryDate date in field.Dates)
            {
                bool latest = date.Date == QueryDate.DATE_LATEST;
                if (!latest && property.LatestDataOnly)
                {
                    date.Errors.Add(ApiErrors.ERROR_CODE_LATEST_DATA_ONLY);
                }
                else if (!latest && m_latestDataDate.HasValue && date.Date > m_latestDataDate.Value)
                {
                    date.Errors.Add(ApiErrors.ERROR_CODE_INVALID_DATE);
                }
                else if (!latest && property.DateRestriction != null && m_latestDataDate.HasValue
                    && !property.DateRestriction.isDatePermitted(date.Date, m_latestDataDate.Value))
                {
                    date.Errors.Add(ApiErrors.ERROR_CODE_NO_PERMISSION);
                }
                else
                {
                    object value = lookUp(method, instrument, property.Name, field, latest ? (DateTime?)null : date.Date);
                    if (value == null)
                    {
                        date.Errors.Add(ApiErrors.ERROR_CODE_NO_DATA);
                    }
                    else
                    {
                        date.Result = value;
                    }
                }
            }
        }

        /// <summary>
        /// The value for the date, or for the latest: a value given as latest, else the newest dated
        /// one. A field named as an identifier type the data does not hold gives that identifier.
        /// </summary>
        private object lookUp(ApiMethodDefinition method, Instrument instrument, string fieldName, QueryField field, DateTime? date)
        {
            fieldName = fieldName.Substring(fieldName.LastIndexOf('.') + 1);   // "Search.DXLID" -> "DXLID"
            DataValue best = null;
            foreach (DataValue value in m_data.Values)
            {
                if (!same(value.Method, method.MethodName) || !same(value.InstrumentKey, instrument.Key) || !same(value.Field, fieldName)
                    || !same(value.Modifier, valueOf(field.Modifier)) || !same(value.Filter, valueOf(field.Filter)))
                {
                    continue;
                }
                if (date.HasValue)
                {
                    if (value.Date == date) return value.Value;
                }
                else if (!value.Date.HasValue)
                {
                    return value.Value;
                }
                else if (best == null || value.Date > best.Date)
                {
                    best = value;
                }
            }
            if (best != null)
            {
                return best.Value;
            }
            string id;
            if (string.IsNullOrEmpty(field.Modifier) && string.IsNullOrEmpty(field.Filter)
                && instrument.Identifiers.TryGetValue(fieldName, out id))
            {
                return id;
            }
            return null;
        }

        /// <summary>
        /// The instruments that have every identifier of the item (selectors aside).
        /// </summary>
        private List<Instrument> matches(QueryItem item)
        {
            List<Instrument> result = new List<Instrument>();
            bool any = false;
            foreach (Instrument instrument in m_data.Instruments)
            {
                bool all = true;
                foreach (ItemIdentifier id in item.Identifiers)
                {
                    if (isSelector(id.Type)) continue;
                    any = true;
                    all &= instrument.Matches(id.Type, id.Value);
                }
                if (all) result.Add(instrument);
            }
            return any ? result : new List<Instrument>();
        }

        /// <summary>
        /// Ranked search: instruments with an identifier starting with the text, of the requested
        /// instrument type (any for "Any"), in key order.
        /// </summary>
        private List<Instrument> search(QueryItem item)
        {
            string type = identifier(item, Identifier.INSTRUMENTTYPE);
            List<Instrument> result = new List<Instrument>();
            foreach (Instrument instrument in m_data.Instruments)
            {
                bool all = type == null || same(type, Identifier.TYPE_ANY) || same(type, instrument.InstrumentType);
                foreach (ItemIdentifier id in item.Identifiers)
                {
                    if (!isSelector(id.Type)) all &= instrument.StartsWith(id.Type, id.Value ?? string.Empty);
                }
                if (all) result.Add(instrument);
            }
            result.Sort((a, b) => string.Compare(a.Key, b.Key, StringComparison.OrdinalIgnoreCase));
            return result;
        }

        public Instrument FindInstrument(QueryItem item)
        {
            List<Instrument> found = matches(item);
            return found.Count == 1 ? found[0] : null;
        }

        /// <summary>
        /// True when the user holds one of the comma-separated categories (or there is none).
        /// </summary>
        private bool permitted(string categories)
        {
            if (string.IsNullOrEmpty(categories)) return true;
            foreach (string category in categories.Split(','))
            {
                if (m_user.HasPermission(category)) return true;
            }
            return false;
        }

        /// <summary>
        /// A filter is given as a value ("USD") or as "Name: Value": it must be a valid value of one
        /// of the property's filters (of the named one). -1 when it is.
        /// </summary>
        private static int filterError(ApiProperty property, string filter)
        {
            if (property.ApplicableFilters.Values.Count == 0)
            {
                return ApiErrors.ERROR_CODE_INVALID_FILTER;
            }
            string name = filter.IndexOf(':') > 0 ? nameOf(filter) : null;
            string value = valueOf(filter);
            if (name != null && !property.supportsFilter(name))
            {
                return ApiErrors.ERROR_CODE_INVALID_FILTER;
            }
            foreach (PropertyFilter candidate in property.ApplicableFilters.Values)
            {
                if ((name == null || same(candidate.Name, name)) && candidate.validateValue(value)) return -1;
            }
            return ApiErrors.ERROR_CODE_INVALID_FILTER_VALUE;
        }

        /// <summary>
        /// A modifier or filter is written "Name: value" (as the add-in's pane writes it) or as the value alone.
        /// </summary>
        private static string nameOf(string option)
        {
            int colon = option.IndexOf(':');
            return colon > 0 ? option.Substring(0, colon).Trim() : option;
        }

        private static string valueOf(string option)
        {
            int colon = option == null ? -1 : option.IndexOf(':');
            return colon > 0 ? option.Substring(colon + 1).Trim() : option;
        }

        private static string identifier(QueryItem item, string type)
        {
            ItemIdentifier id = item.Identifiers.Find(i => same(i.Type, type));
            return id == null ? null : id.Value;
        }

        private static bool isSelector(string type)
        {
            return Array.Exists(SELECTOR_TYPES, s => same(s, type));
        }

        private static bool same(string a, string b)
        {
            return string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }
}
