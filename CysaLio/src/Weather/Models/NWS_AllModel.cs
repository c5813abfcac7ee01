/*
 * Describes the shape of an OpenAPI document for a weather data API as plain classes that Json.NET
 * can fill, with Root as the top object. Root leads to Paths, where an attribute binds each path
 * template string to its own class holding a Get operation and optional path-level parameters.
 * Root also leads to Components, which holds named Schemas, Responses, Parameter and Headers
 * entries. Schema-like classes nest through the shared Properties, Items, Schema, AllOf, OneOf and
 * AnyOf types, so one Properties or Items instance can recurse to any depth. JSON keys that are
 * not valid C# names, such as $ref, media types, status codes and path templates, are mapped with
 * JsonProperty attributes, and C# keywords are escaped with @. The classes hold no logic and no
 * shared state, and a JSON key with no matching member has nowhere to bind.
 */
using System.Collections.Generic;

namespace CysaLio.Weather.Models
{
    /// <summary>
    /// Serves only as an enclosing scope: every model is a nested public class, so outside code
    /// writes NWS_AllModel.Root, NWS_AllModel.Alert and so on. Inside this class, simple names such
    /// as Type or TimeZone resolve to the nested classes declared here.
    /// </summary>
    public class NWS_AllModel
    {
        /// <summary>
        /// Binds the entry under status code 200 of a Responses object. It carries either a $ref to
        /// a shared response or an inline response with description, headers and content. Whichever
        /// shape the JSON uses, the members of the other shape stay null.
        /// </summary>
        public class SuccessResponse
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string description { get; set; }
            public Content content { get; set; }
            public Headers headers { get; set; }
            /// <summary>
            /// The key contains hyphens, which no C# member name can hold, so the attribute
            /// supplies the exact JSON name.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("x-url-content-negotiation-extensions")]
            public XUrlContentNegotiationExtensions xurlcontentnegotiationextensions { get; set; }
        }

        /// <summary>
        /// Binds status code 301 under Responses and keeps only its description text, so headers or
        /// content listed for the redirect have no member to land in.
        /// </summary>
        public class MovedPermanentlyResponse
        {
            public string description { get; set; }
        }

        /// <summary>
        /// Object form of the additionalProperties keyword, used where a map's values are described
        /// by a schema (Areas, Regions, Zones, Locations, Icons2, Gridpoint, Parameter). In other
        /// classes additionalProperties is declared as bool, so each containing class accepts only
        /// one of the two JSON shapes the keyword can take.
        /// </summary>
        public class AdditionalProperties
        {
            /// <summary>
            /// minimum is a plain int, so an absent key reads as 0. For example, a value schema
            /// stating minimum 0 and one stating no minimum look identical after deserialization.
            /// </summary>
            public int minimum { get; set; }
            public string type { get; set; }
            public List<string> required { get; set; }
            public Properties properties { get; set; }
            /// <summary>
            /// Nested flag for the value schema itself; because it is a plain bool, false covers
            /// both an explicit false and a missing key.
            /// </summary>
            public bool additionalProperties { get; set; }
            public Items items { get; set; }
            /// <summary>
            /// When the map's values are given by reference, only this string is filled and the
            /// inline members above stay at their defaults.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public bool nullable { get; set; }
        }

        /// <summary>
        /// Object schema for a postal address; its field schemas arrive through properties, where
        /// Properties has dedicated members such as streetAddress, addressLocality, addressRegion
        /// and postalCode.
        /// </summary>
        public class Address
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public bool additionalProperties { get; set; }
        }

        /// <summary>
        /// Leaf schemas like this one keep only the type keyword, so any format, pattern or
        /// description written beside it in the JSON is not kept.
        /// </summary>
        public class AddressLocality
        {
            public string type { get; set; }
        }

        public class AddressRegion
        {
            public string type { get; set; }
        }

        /// <summary>
        /// Array schema: type holds the JSON Schema type name and items describes each element,
        /// which may itself be a $ref stored in Items.@ref.
        /// </summary>
        public class AffectedZones
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }

        /// <summary>
        /// Component schema bound through Schemas.Alert. Its fields arrive in the shared Properties
        /// object, where each alert field such as event, sent or severity has its own typed member.
        /// </summary>
        public class Alert
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
        }

        public class AlertArea
        {            
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Schema that is also written as XML: the Xml member carries the element name and
        /// namespace, while properties describes the element's fields.
        /// </summary>
        public class AlertAtomEntry
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public Xml xml { get; set; }
        }

        /// <summary>
        /// Same layout as AlertAtomEntry, with xml naming the feed's own element.
        /// </summary>
        public class AlertAtomFeed
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public Xml xml { get; set; }
        }

        public class AlertCap
        {
            public string type { get; set; }
        }

        /// <summary>
        /// Merges two shapes under one class. Schemas.AlertCertainty reads it as a schema using
        /// enum and type, and Parameter.AlertCertainty reads it as a parameter using name, in,
        /// style, explode and schema. An instance fills only the half its JSON supplies and leaves
        /// the other half null or false.
        /// </summary>
        public class AlertCertainty
        {
            /// <summary>
            /// Allowed string values in document order; @ escapes the keyword enum. Nothing here
            /// checks a value against this list.
            /// </summary>
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Parameter-only shape with no required member, so a required flag written on this
        /// parameter is not kept.
        /// </summary>
        public class AlertCode
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Also two shapes. Schemas.AlertCollection reads it as a schema (type, properties,
        /// description), while Responses.AlertCollection reads it as a response (description,
        /// headers, content and the content-negotiation extension). Members of the shape not in use
        /// stay null.
        /// </summary>
        public class AlertCollection
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public Headers headers { get; set; }
            public Content content { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("x-url-content-negotiation-extensions")]
            public XUrlContentNegotiationExtensions xurlcontentnegotiationextensions { get; set; }
        }
       
        /// <summary>
        /// Composition schema: allOf is an ordered list of schemas that apply together, each entry
        /// either a $ref or an inline schema (see AllOf). The list order follows the JSON.
        /// </summary>
        public class AlertCollectionGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }

        public class AlertCollectionJsonLd
        {
            public List<AllOf> allOf { get; set; }
        }

        /// <summary>
        /// Parameter shape for filtering by event name, with the usual name, in, style, explode and
        /// schema members.
        /// </summary>
        public class AlertEventName
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// allOf composition for a single alert feature, built the same way as
        /// AlertCollectionGeoJson.
        /// </summary>
        public class AlertGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }

        /// <summary>
        /// Schema for an alert identifier; only type and description bind.
        /// </summary>
        public class AlertId
        {
            public string type { get; set; }
            public string description { get; set; }
        }

        /// <summary>
        /// Object schema whose fields arrive in Properties, including the JSON-LD keys mapped there
        /// by attribute.
        /// </summary>
        public class AlertJsonLd
        {
            public string type { get; set; }
            public Properties properties { get; set; }
        }

        /// <summary>
        /// Same two-shape layout as AlertCertainty: enum and type serve Schemas.AlertMessageType,
        /// and name through schema serve Parameter.AlertMessageType.
        /// </summary>
        public class AlertMessageType
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Parameter with no style or explode member, so those keys are not read for this parameter
        /// if the JSON has them.
        /// </summary>
        public class AlertPoint
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Parameter shape reached through Parameter.AlertRegion; its allowed values, if any, live
        /// in schema.
        /// </summary>
        public class AlertRegion
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Parameter with name, in, description and schema only; neither required nor style has a
        /// member.
        /// </summary>
        public class AlertRegionType
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Path item bound to the /alerts key of Paths. Only the get operation binds; operations
        /// under other HTTP verbs have no member.
        /// </summary>
        public class Alerts
        {
            public Get get { get; set; }
        }

        public class AlertsActive
        {
            public Get get { get; set; }
        }

        /// <summary>
        /// Path item with path-level parameters. In OpenAPI these apply to the get operation
        /// alongside Get.parameters, and each entry may be a $ref into components.parameters, kept
        /// unresolved in Parameter.@ref.
        /// </summary>
        public class AlertsActiveAreaArea
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }

        /// <summary>
        /// Path item for the count endpoint; like the other no-placeholder paths it carries only
        /// get.
        /// </summary>
        public class AlertsActiveCount
        {
            public Get get { get; set; }
        }

        public class AlertsActiveRegionRegion
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }

        public class AlertsActiveZoneZoneId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }

        /// <summary>
        /// Same two-shape layout as AlertCertainty, for severity values.
        /// </summary>
        public class AlertSeverity
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Path item for /alerts/{id}; the id placeholder is defined through the path-level
        /// parameters list.
        /// </summary>
        public class AlertsId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }

        /// <summary>
        /// Same two-shape layout as AlertCertainty, for status values.
        /// </summary>
        public class AlertStatus
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        public class AlertsTypes
        {
            public Get get { get; set; }
        }

        /// <summary>
        /// Same two-shape layout as AlertCertainty, for urgency values.
        /// </summary>
        public class AlertUrgency
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// Object schema for one XML parameter entry of an alert; fields arrive in properties.
        /// </summary>
        public class AlertXMLParameter
        {
            public string type { get; set; }
            public Properties properties { get; set; }
        }

        /// <summary>
        /// Parameter shape reached through Parameter.AlertZone, with style and explode stored as
        /// read.
        /// </summary>
        public class AlertZone
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }

        public class AllOf
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }
            /// <summary>
            /// Names of properties that must be present. It is a list of strings here, unlike the
            /// bool required of the parameter classes.
            /// </summary>
            public List<string> required { get; set; }            
        }
        public class Amount
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// One alternative of an anyOf list, used by JsonLdContext and Schema.anyOf. maximum and
        /// minimum are int?, so unlike the int bounds elsewhere they stay null when absent. For
        /// example, an alternative stating only minimum 1 reads as minimum 1 and maximum null.
        /// </summary>
        public class AnyOf
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public int? maximum { get; set; }
            public int? minimum { get; set; }
            public Items items { get; set; }
        }
        /// <summary>
        /// Media type object: it wraps the schema for one content-type key of Content. The sibling
        /// classes below follow the same one-member pattern, one class per media type.
        /// </summary>
        public class ApplicationAtomXml
        {
            public Schema schema { get; set; }
        }
        public class ApplicationCapXml
        {
            public Schema schema { get; set; }
        }
        public class ApplicationGeoJson
        {
            public Schema schema { get; set; }
        }
        public class ApplicationLdJson
        {
            public Schema schema { get; set; }
        }
        public class ApplicationProblemJson
        {
            public Schema schema { get; set; }
        }
        public class ApplicationVndNoaaDwmlXml
        {
            public Schema schema { get; set; }
        }
        public class ApplicationVndNoaaObsXml
        {
            public Schema schema { get; set; }
        }
        public class ApplicationVndNoaaUswxXml
        {
            public Schema schema { get; set; }
        }
        public class ApplicationVndWmoIwxxmXml
        {
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Array schema of station references, element schema in items.
        /// </summary>
        public class ApprovedObservationStations
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        /// <summary>
        /// Schema whose value must match one of the alternatives listed in oneOf, each alternative
        /// being a $ref or an inline enum or pattern (see OneOf).
        /// </summary>
        public class AreaCode
        {
            public List<OneOf> oneOf { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// String schema for the area description of an alert; xml names its element when written
        /// as XML.
        /// </summary>
        public class AreaDesc
        {
            public string type { get; set; }
            public string description { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// Map-shaped schema: additionalProperties is an object describing the value schema for
        /// keys not named in advance, rather than a true or false flag.
        /// </summary>
        public class Areas
        {
            public string type { get; set; }
            public string description { get; set; }
            public AdditionalProperties additionalProperties { get; set; }
        }
        public class Atsu
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Two shapes again. pattern, type and description serve Schemas.ATSUIdentifier, while
        /// name, in, required and schema serve Parameter.ATSUIdentifier. pattern holds
        /// regular-expression text that is only stored here.
        /// </summary>
        public class ATSUIdentifier
        {
            public string pattern { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            /// <summary>
            /// Plain bool, so a parameter that omits required reads as not required.
            /// </summary>
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Array schema; each element's schema is in items.
        /// </summary>
        public class Attributes
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        /// <summary>
        /// Object schema with XML naming; its fields arrive in properties.
        /// </summary>
        public class Author
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// Path item for a template with a {cwsuId} placeholder. It has only get, so the
        /// placeholder's definition has to come from Get.parameters.
        /// </summary>
        public class AviationCwsusCwsuId
        {
            public Get get { get; set; }
        }
        public class AviationCwsusCwsuIdCwas
        {
            public Get get { get; set; }
        }
        /// <summary>
        /// Path item whose template has three placeholders (cwsuId, date, sequence); as above, only
        /// get carries their definitions.
        /// </summary>
        public class AviationCwsusCwsuIdCwasDateSequence
        {
            public Get get { get; set; }
        }
        /// <summary>
        /// Path items for the sigmet templates below follow the same get-only layout, with
        /// placeholders defined inside Get.parameters.
        /// </summary>
        public class AviationSigmets
        {
            public Get get { get; set; }
        }
        public class AviationSigmetsAtsu
        {
            public Get get { get; set; }
        }
        public class AviationSigmetsAtsuDate
        {
            public Get get { get; set; }
        }
        public class AviationSigmetsAtsuDateTime
        {
            public Get get { get; set; }
        }
        public class AwipsLocationIdentifier
        {
            public string type { get; set; }
        }
        /// <summary>
        /// $ref-only wrapper: the whole schema is a pointer to another schema, left as the raw
        /// reference string. Many of the measurement classes below (Dewpoint, HeatIndex, WindChill
        /// and so on) share this one-member form.
        /// </summary>
        public class BarometricPressure
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class Base
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class Bbox
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class Bearing
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Schema for raw bytes; format keeps the format keyword text as written.
        /// </summary>
        public class BinaryFile
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        public class Category
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public Xml xml { get; set; }
        }       

        /// <summary>
        /// Object schema for an advisory; additionalProperties as bool reads false both when extra
        /// keys are forbidden and when the keyword is missing.
        /// </summary>
        public class CenterWeatherAdvisory
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// allOf composition for a collection of advisories (see AllOf for the entry shapes).
        /// </summary>
        public class CenterWeatherAdvisoryCollectionGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class CenterWeatherAdvisoryGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class CenterWeatherServiceUnitJsonLd
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Reached through Properties.certainty. It holds either a $ref or an inline type, plus xml
        /// naming for the element when written as XML.
        /// </summary>
        public class Certainty
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public Xml xml { get; set; }
        }
        public class City
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Array schema that may be null; nullable reads false when the key is missing.
        /// </summary>
        public class CloudLayers
        {
            public string type { get; set; }
            public Items items { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// Holds the named reusable parts of the document. Each map is modelled as a class with one
        /// member per expected name, so schemas, responses, parameters and headers bind by key. A
        /// component name with no matching member has nowhere to go.
        /// </summary>
        public class Components
        {
            public Schemas schemas { get; set; }
            public Responses responses { get; set; }
            /// <summary>
            /// Typed as one Parameter, not a list. The JSON here is an object keyed by parameter
            /// name, and those keys bind to the named members of Parameter (AlertArea, Date and so
            /// on).
            /// </summary>
            public Parameter parameters { get; set; }
            public Headers headers { get; set; }
            /// <summary>
            /// Security scheme definitions; only the userAgent scheme has a member.
            /// </summary>
            public SecuritySchemes securitySchemes { get; set; }
        }
        /// <summary>
        /// Media-type map of a response or schema. Keys such as application/geo+json contain
        /// slashes, dots and plus signs, so each needs an explicit attribute, and the member names
        /// are the keys with punctuation removed. Only media types listed here are captured.
        /// </summary>
        public class Content
        {
            [Newtonsoft.Json.JsonPropertyAttribute("application/ld+json")]
            public ApplicationLdJson applicationldjson { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/geo+json")]
            public ApplicationGeoJson applicationgeojson { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/vnd.noaa.uswx+xml")]
            public ApplicationVndNoaaUswxXml applicationvndnoaauswxxml { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("image/png")]
            public ImagePng imagepng { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("image/jpeg")]
            public ImageJpeg imagejpeg { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/vnd.wmo.iwxxm+xml")]
            public ApplicationVndWmoIwxxmXml applicationvndwmoiwxxmxml { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/cap+xml")]
            public ApplicationCapXml applicationcapxml { get; set; }
            /// <summary>
            /// Plain type key, separate from the media-type keys. It is needed because the same
            /// class also serves as Properties.content, where content is a property schema with a
            /// type.
            /// </summary>
            public string type { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/atom+xml")]
            public ApplicationAtomXml applicationatomxml { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/problem+json")]
            public ApplicationProblemJson applicationproblemjson { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/vnd.noaa.dwml+xml")]
            public ApplicationVndNoaaDwmlXml applicationvndnoaadwmlxml { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("application/vnd.noaa.obs+xml")]
            public ApplicationVndNoaaObsXml applicationvndnoaaobsxml { get; set; }
        }
        public class Context
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Either a $ref or an inline array schema. Nested arrays of positions are described
        /// through Items.items, one level per array depth.
        /// </summary>
        public class Coordinates
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public Items items { get; set; }
        }
        /// <summary>
        /// Schema shape (type, description, example) reached as Properties.correlationId; the
        /// header object of the same name is CorrelationId2.
        /// </summary>
        public class CorrelationId
        {
            public string type { get; set; }
            public string description { get; set; }
            public string example { get; set; }
        }
        /// <summary>
        /// Header object bound through Headers.CorrelationId. The suffix 2 keeps it apart from the
        /// schema class CorrelationId, since both sit in the same enclosing class.
        /// </summary>
        public class CorrelationId2
        {            
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// String schema with a format keyword; format is stored as text and not applied.
        /// </summary>
        public class County
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }
        /// <summary>
        /// Enum schema that may be null; nullable reads false when absent.
        /// </summary>
        public class Coverage
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// Either a $ref or an inline array. deprecated reads false when absent, so only an
        /// explicit true marks the field deprecated.
        /// </summary>
        public class Cwa
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public Items items { get; set; }
            public bool deprecated { get; set; }
        }
        public class Cwsu
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Two shapes: Schemas.Date uses type, description and format, and Parameter.Date uses
        /// name, in, required and schema.
        /// </summary>
        public class Date
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Binds the default key of Responses, the response used for any status code without its
        /// own entry. It keeps only a $ref.
        /// </summary>
        public class Default
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Schema for a glossary definition string.
        /// </summary>
        public class Definition
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        public class Description
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// String schema with a sample value; example is kept as text.
        /// </summary>
        public class Detail
        {
            public string type { get; set; }
            public string description { get; set; }
            public string example { get; set; }
        }
        /// <summary>
        /// String schema for the long forecast text of a period.
        /// </summary>
        public class DetailedForecast
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        public class Dewpoint
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class Distance
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }

        /// <summary>
        /// Date-time schema of an alert field: format holds the format keyword as text and xml
        /// gives the element name, so no date is parsed here.
        /// </summary>
        public class Effective
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public Xml xml { get; set; }
        }

        /// <summary>
        /// Schema made of type and format only; any description beside them is not kept.
        /// </summary>
        public class EffectiveDate
        {
            public string type { get; set; }
            public string format { get; set; }
        }

        public class Elevation
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }

        public class Email
        {
            public string type { get; set; }
        }

        public class End
        {
            public string type { get; set; }
            public string format { get; set; }
        }

        /// <summary>
        /// String date-time schema that may be null; both nullable and the format keyword are
        /// stored only.
        /// </summary>
        public class Ends
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public bool nullable { get; set; }
        }

        public class EndTime
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }

        /// <summary>
        /// Array of feed entries: items holds the schema of each entry and xml its element naming.
        /// </summary>
        public class Entry
        {
            public string type { get; set; }
            public Items items { get; set; }
            public Xml xml { get; set; }
        }

        /// <summary>
        /// Response object bound through Responses.Error in components. It holds description,
        /// headers and content but no $ref, so it is always read as an inline response.
        /// </summary>
        public class Error
        {
            public string description { get; set; }
            public Headers headers { get; set; }
            public Content content { get; set; }
        }

        /// <summary>
        /// String schema for the event name of an alert, with XML naming.
        /// </summary>
        public class Event
        {
            public string type { get; set; }
            public string description { get; set; }
            public Xml xml { get; set; }
        }

        /// <summary>
        /// Integer-like field schema that may be null; the type keyword is kept as text.
        /// </summary>
        public class EventNumber
        {
            public string type { get; set; }
            public string description { get; set; }
            public bool nullable { get; set; }
        }

        /// <summary>
        /// Array schema listing event type names; each element's schema is in items.
        /// </summary>
        public class EventTypes
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }

        public class ExpirationDate
        {
            public string type { get; set; }
            public string format { get; set; }
        }

        /// <summary>
        /// Date-time schema with XML naming, laid out like Effective.
        /// </summary>
        public class Expires
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public Xml xml { get; set; }
        }

        /// <summary>
        /// Top-level externalDocs of Root; url is kept as text.
        /// </summary>
        public class ExternalDocs
        {
            public string description { get; set; }
            public string url { get; set; }
        }

        public class FaxNumber
        {
            public string type { get; set; }
        }

        /// <summary>
        /// Array schema for the features list of a feature collection, with each feature's schema
        /// in items.
        /// </summary>
        public class Features
        {
            public string type { get; set; }
            public Items items { get; set; }
        }

        /// <summary>
        /// String schema that may be null.
        /// </summary>
        public class Fir
        {
            public string type { get; set; }
            public bool nullable { get; set; }
        }

        public class FireWeatherZone
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }

        /// <summary>
        /// Link-style field schema: type plus format, with format stored as text.
        /// </summary>
        public class Forecast
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }

        /// <summary>
        /// String schema naming what produced a forecast.
        /// </summary>
        public class ForecastGenerator
        {
            public string type { get; set; }
            public string description { get; set; }
        }

        public class ForecastGridData
        {
            public string type { get; set; }
            public string format { get; set; }
        }

        public class ForecastHourly
        {
            public string type { get; set; }
            public string format { get; set; }
        }

        public class ForecastOffice
        {
            public string type { get; set; }
            public string format { get; set; }
        }

        /// <summary>
        /// Array schema with a deprecated flag that reads false unless the JSON sets it.
        /// </summary>
        public class ForecastOffices
        {
            public string type { get; set; }
            public Items items { get; set; }
            public bool deprecated { get; set; }
        }

        public class ForecastZone
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        /// <summary>
        /// Date-time schema with description and format.
        /// </summary>
        public class GeneratedAt
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }
        public class Generator
        {
            public string type { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// Carries both properties (object form) and items (array form), so either JSON shape
        /// binds; xml gives the element name when written as XML.
        /// </summary>
        public class Geocode
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public Items items { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// Array schema for a bounding box. minItems is an int and reads 0 when absent, and items
        /// describes each number in the box.
        /// </summary>
        public class GeoJsonBoundingBox
        {
            public int minItems { get; set; }
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Array schema for one position; minItems reads 0 when the JSON does not state it.
        /// </summary>
        public class GeoJsonCoordinate
        {
            public int minItems { get; set; }
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Object schema for a feature. required lists property names that must appear, and
        /// additionalProperties as bool reads false both when extra keys are forbidden and when it
        /// is unstated.
        /// </summary>
        public class GeoJsonFeature
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }            
            public string description { get; set; }
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Object schema for a feature collection, with required names and its field schemas in
        /// properties.
        /// </summary>
        public class GeoJsonFeatureCollection
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// A geometry may be any one of the shapes listed in oneOf, or null when nullable is true.
        /// </summary>
        public class GeoJsonGeometry
        {            
            public List<OneOf> oneOf { get; set; }
            public string description { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// Array schema of positions with a minimum length in minItems, 0 when absent.
        /// </summary>
        public class GeoJsonLineString
        {
            public int minItems { get; set; }
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Array schema of rings; the ring and position arrays nest through Items.items.
        /// </summary>
        public class GeoJsonPolygon
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        public class Geometry
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// String schema for a geometry written as text; format and nullable are stored only.
        /// </summary>
        public class GeometryString
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// Operation object shared by every path item class. It is the only HTTP operation
        /// modelled, so each path class exposes it as get. deprecated reads false unless the JSON
        /// sets it.
        /// </summary>
        public class Get
        {
            public string description { get; set; }
            public string operationId { get; set; }
            /// <summary>
            /// Each entry may be an inline parameter or a $ref into components.parameters; a
            /// reference stays unresolved in Parameter.@ref.
            /// </summary>
            public List<Parameter> parameters { get; set; }
            /// <summary>
            /// One Responses object whose members are keyed by status code (200, 301, default). A
            /// status code without a member is not captured.
            /// </summary>
            public Responses responses { get; set; }
            public bool deprecated { get; set; }
        }
        /// <summary>
        /// Path item for /glossary. The property schema named glossary inside Properties uses
        /// Glossary2 instead, since two classes cannot share one name in the same scope.
        /// </summary>
        public class Glossary
        {
            public Get get { get; set; }
        }

        /// <summary>
        /// Array schema for the glossary list of term entries, each entry's schema in items.
        /// </summary>
        public class Glossary2
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }

        public class Graph
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        /// <summary>
        /// Holds either an inline type or a $ref; both bind and the unused one stays null.
        /// </summary>
        public class GridId
        {
            public string type { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class GridIdentifier
        {
            public string type { get; set; } 
        }
        /// <summary>
        /// Schema for raw gridpoint data. additionalProperties is an object here, describing the
        /// schema of layer keys not listed in properties.
        /// </summary>
        public class Gridpoint
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public AdditionalProperties additionalProperties { get; set; }
        }
        /// <summary>
        /// Two shapes. Schemas.GridpointForecast uses type, properties, description and the bool
        /// additionalProperties, while Responses.GridpointForecast uses description, headers and
        /// content.
        /// </summary>
        public class GridpointForecast
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public bool additionalProperties { get; set; }
            public Headers headers { get; set; }
            public Content content { get; set; }
        }
        /// <summary>
        /// Parameter with style and explode stored as read; nothing here builds a query string from
        /// them. required reads false when absent.
        /// </summary>
        public class GridpointForecastFeatureFlags
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// allOf composition for a forecast feature (see AllOf).
        /// </summary>
        public class GridpointForecastGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class GridpointForecastJsonLd
        {
            public List<AllOf> allOf { get; set; }
        }
        /// <summary>
        /// Object schema for one forecast period; its fields arrive in properties (number,
        /// startTime, temperature and so on).
        /// </summary>
        public class GridpointForecastPeriod
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public bool additionalProperties { get; set; }
        }
        public class GridpointForecastUnits
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public string @default { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public Schema schema { get; set; }
        }
        public class GridpointGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class GridpointJsonLd
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Object schema for one gridpoint layer: required names the fields that must appear, and
        /// properties holds their schemas.
        /// </summary>
        public class GridpointQuantitativeValueLayer
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Path item for /gridpoints/{wfo}/{x},{y}. Path-level parameters define the wfo, x and y
        /// placeholders shared by the operation, and each entry may be a $ref.
        /// </summary>
        public class GridpointsWfoXY
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class GridpointsWfoXYForecast
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class GridpointsWfoXYForecastHourly
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class GridpointsWfoXYStations
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        /// <summary>
        /// Path parameter definition reached through Parameter.GridpointWFO. required is a bool and
        /// reads false when the key is absent.
        /// </summary>
        public class GridpointWFO
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Parameter for the x placeholder, laid out like GridpointWFO; GridpointY below is the
        /// same for y.
        /// </summary>
        public class GridpointX
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }

        public class GridpointY
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }

        /// <summary>
        /// minimum is an int. For example, a JSON minimum of 0 and no minimum at all both read as
        /// 0.
        /// </summary>
        public class GridX
        {
            public int minimum { get; set; }
            public string type { get; set; }
        }

        public class GridY
        {
            public int minimum { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// Object schema listing the fields that must appear in required and their schemas in
        /// properties.
        /// </summary>
        public class Hazards
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }
        }
        /// <summary>
        /// Serves two maps. As response headers, the keys X-Correlation-Id, X-Request-Id and
        /// X-Server-Id each carry only a $ref. As components.headers, the keys CorrelationId,
        /// RequestId and ServerId hold full header objects. The hyphenated keys need attributes,
        /// while the plain ones bind by member name.
        /// </summary>
        public class Headers
        {
            [Newtonsoft.Json.JsonPropertyAttribute("X-Correlation-Id")]
            public XCorrelationId XCorrelationId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("X-Request-Id")]
            public XRequestId XRequestId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("X-Server-Id")]
            public XServerId XServerId { get; set; }
            public CorrelationId2 CorrelationId { get; set; }
            public RequestId RequestId { get; set; }
            public ServerId ServerId { get; set; }
        }
        /// <summary>
        /// String schema that may be null, with nullable reading false when absent.
        /// </summary>
        public class Headline
        {
            public string type { get; set; }
            public string description { get; set; }
            public bool nullable { get; set; }
        }
        public class HeatIndex
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Both deprecated and nullable read false when absent, so only explicit true values show
        /// up.
        /// </summary>
        public class Icon
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public bool deprecated { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// Path item for /icons, get only.
        /// </summary>
        public class Icons
        {
            public Get get { get; set; }
        }

        /// <summary>
        /// Map schema under Properties.icons; additionalProperties describes the value stored under
        /// each key.
        /// </summary>
        public class Icons2
        {
            public string type { get; set; }
            public AdditionalProperties additionalProperties { get; set; }
        }

        /// <summary>
        /// Path item whose template has set, timeOfDay and first placeholders, defined through the
        /// path-level parameters list; the next class adds second.
        /// </summary>
        public class IconsSetTimeOfDayFirst
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class IconsSetTimeOfDayFirstSecond
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class Id
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public string format { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// Plain identifier schema with type, format and description.
        /// </summary>
        public class EntityId
        {
            public string type { get; set; }
            public string format { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// $ref-only wrapper for the identifier field of a product schema.
        /// </summary>
        public class Identifier
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class ImageJpeg
        {
            public Schema schema { get; set; }
        }
        public class ImagePng
        {
            public Schema schema { get; set; }
        }
        public class Important
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Top-level info of Root; version is the document's own version string, stored as text.
        /// </summary>
        public class Info
        {
            public string title { get; set; }
            public string description { get; set; }
            public string version { get; set; }
        }
        /// <summary>
        /// String schema with a sample value, kept as text in example.
        /// </summary>
        public class Instance
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public string example { get; set; }
        }
        /// <summary>
        /// String schema that may be null.
        /// </summary>
        public class Instruction
        {
            public string type { get; set; }
            public string description { get; set; }
            public bool nullable { get; set; }
        }
        public class Intensity
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public bool nullable { get; set; }
        }
        public class InVicinity
        {
            public string type { get; set; }
        }
        public class IsDaytime
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Schema whose pattern holds a regular expression for duration text. The pattern is only
        /// stored and is never applied to values here.
        /// </summary>
        public class ISO8601Duration
        {
            public string pattern { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public string example { get; set; }
        }
        /// <summary>
        /// Interval schema accepting any alternative in oneOf, each described by a OneOf entry.
        /// </summary>
        public class ISO8601Interval
        {
            public List<OneOf> oneOf { get; set; }
            public string description { get; set; }
        }
        public class IssuanceTime
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        public class IssueTime
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        public class IssuingOffice
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Schema of array elements, shared by every array-typed class. It can be a $ref, an inline
        /// object with properties, an enum, a pattern, or another array through its own items
        /// member, which nests without limit. For an array of arrays of numbers, Items.items
        /// describes the inner array and Items.items.items each number.
        /// </summary>
        public class Items
        {
            public string type { get; set; }
            public string format { get; set; }
            public Properties properties { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            /// <summary>
            /// 0 when absent, like the other int bounds.
            /// </summary>
            public int minItems { get; set; }
            public Items items { get; set; }
            public List<string> required { get; set; }
            public bool additionalProperties { get; set; }
            public string description { get; set; }
            public List<string> @enum { get; set; }
            public string pattern { get; set; }
        }
        /// <summary>
        /// The JSON-LD context schema may match any of several alternatives in anyOf; list order
        /// follows the JSON.
        /// </summary>
        public class JsonLdContext
        {
            public List<AnyOf> anyOf { get; set; }
        }
        /// <summary>
        /// Count schema whose minimum is an int and reads 0 when absent; Marine, Number and Total
        /// have the same layout.
        /// </summary>
        public class Land
        {
            public int minimum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Enum schema of allowed code strings; nothing here validates values against it.
        /// </summary>
        public class LandRegionCode
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Parameter whose numeric bounds, if any, sit in schema.minimum and schema.maximum, both
        /// ints that read 0 when the key is missing.
        /// </summary>
        public class Limit
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        public class Link
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        /// <summary>
        /// Map schema; additionalProperties describes the value for each location key.
        /// </summary>
        public class Locations
        {
            public string type { get; set; }
            public AdditionalProperties additionalProperties { get; set; }
        }
        public class Marine
        {
            public int minimum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class MarineAreaCode
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class MarineRegionCode
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class MaxTemperatureLast24Hours
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// String schema with description; MinValue below has the same layout.
        /// </summary>
        public class MaxValue
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        public class MessageType
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Object schema with required names, field schemas in properties and a bool
        /// additionalProperties that reads false when unstated.
        /// </summary>
        public class MetarPhenomenon
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }            
            public string description { get; set; }
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Enum schema with only the allowed values and type.
        /// </summary>
        public class MetarSkyCoverage
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
        }
        public class MinTemperatureLast24Hours
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class MinValue
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        public class Modifier
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// String schema with XML naming for the message type of an alert.
        /// </summary>
        public class MsgType
        {
            public string type { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// Used for name fields of several schemas; example keeps one sample value as text, and xml
        /// gives the element name.
        /// </summary>
        public class Name
        {
            public string type { get; set; }
            public Xml xml { get; set; }
            public string description { get; set; }
            public string example { get; set; }
        }
        /// <summary>
        /// Link schema for the next page, with format stored as text.
        /// </summary>
        public class Next
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }
        public class Number
        {
            public int minimum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class NWSCenterWeatherServiceUnitId
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Enum schema of identifier strings; NWSNationalHQId and NWSRegionalHQId below share this
        /// layout.
        /// </summary>
        public class NWSForecastOfficeId
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class NWSNationalHQId
        {           
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Two shapes: as a schema it is a oneOf over alternatives (see OneOf), and as a parameter
        /// it has name, in, required and schema.
        /// </summary>
        public class NWSOfficeId
        {
            public List<OneOf> oneOf { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        public class NwsRegion
        {
            public string type { get; set; }
        }
        public class NWSRegionalHQId
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Schema with a pattern string that is stored only. The parameter shape of a
        /// near-identical name is NWSZoneId2.
        /// </summary>
        public class NWSZoneID
        {
            public string pattern { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Parameter shape bound through Parameter.NWSZoneId; the schema class of a near-identical
        /// name is NWSZoneID.
        /// </summary>
        public class NWSZoneId2
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        public class NWSZoneType
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
        }
        /// <summary>
        /// Two shapes. Schemas.Observation uses type, properties and additionalProperties, while
        /// Responses.Observation uses description, headers and content.
        /// </summary>
        public class Observation
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
            public string description { get; set; }
            public Headers headers { get; set; }
            public Content content { get; set; }
        }
        /// <summary>
        /// Response-only shape bound through Responses.ObservationCollection.
        /// </summary>
        public class ObservationCollection
        {            
            public string description { get; set; }
            public Headers headers { get; set; }
            public Content content { get; set; }
        }
        public class ObservationCollectionGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class ObservationCollectionJsonLd
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public bool additionalProperties { get; set; }
        }
        public class ObservationGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class ObservationJsonLd
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Object schema for a station; its fields such as elevation, stationIdentifier and
        /// timeZone are members of Properties.
        /// </summary>
        public class ObservationStation
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Response-only shape bound through Responses.ObservationStationCollection.
        /// </summary>
        public class ObservationStationCollection
        {
            public string description { get; set; }
            public Headers headers { get; set; }
            public Content content { get; set; }
        }
        public class ObservationStationCollectionGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class ObservationStationCollectionJsonLd
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public bool additionalProperties { get; set; }
        }
        public class ObservationStationGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        /// <summary>
        /// Parameter for the stationId placeholder, with required reading false when absent.
        /// </summary>
        public class ObservationStationId
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        public class ObservationStationJsonLd
        {
            public List<AllOf> allOf { get; set; }
        }
        /// <summary>
        /// Array schema that also carries a format keyword, stored as text.
        /// </summary>
        public class ObservationStations
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string format { get; set; }
        }
        public class ObservedProperty
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Object schema for an office; address, telephone and the responsible-zone lists are
        /// members of Properties.
        /// </summary>
        public class Office
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Schema of type and format only, used where a schema named office is a link rather than
        /// an object.
        /// </summary>
        public class Office2
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        public class OfficeHeadline
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
        }
        /// <summary>
        /// Object schema for a headline list; required names the fields that must appear.
        /// </summary>
        public class OfficeHeadlineCollection
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Path items for the office templates below carry the officeId (and headlineId)
        /// placeholders in path-level parameters.
        /// </summary>
        public class OfficesOfficeId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class OfficesOfficeIdHeadlines
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class OfficesOfficeIdHeadlinesHeadlineId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        /// <summary>
        /// One alternative of a oneOf list. It may be a bare $ref, an enum, a pattern with an
        /// example, or an inline object with title, required and properties. nullable is bool? so
        /// it stays null when the alternative does not mention it, unlike the plain bool nullable
        /// members elsewhere.
        /// </summary>
        public class OneOf
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public bool? nullable { get; set; }
            public string title { get; set; }
            public List<string> required { get; set; }
            public Properties properties { get; set; }
            public string pattern { get; set; }
            public string example { get; set; }
        }
        /// <summary>
        /// Date-time schema that may be null; format and nullable are stored only.
        /// </summary>
        public class Onset
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public bool nullable { get; set; }
        }
        public class Pagination
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Parameter for a pagination cursor, with its value schema in schema.
        /// </summary>
        public class PaginationCursor
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Object schema for pagination details; additionalProperties reads false when unstated.
        /// </summary>
        public class PaginationInfo
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }            
            public string description { get; set; }
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Plays three roles. As an entry of a parameters list it is a parameter object (name, in,
        /// required, style, explode, schema) or a $ref. As components.parameters it is the whole
        /// map, with each key landing in the member of the same name, so a new component parameter
        /// needs a new member here. As Properties.parameter and Properties.parameters it is a
        /// property schema using type and additionalProperties.
        /// </summary>
        public class Parameter
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool deprecated { get; set; }
            public Schema schema { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            /// <summary>
            /// Plain bool, false when a parameter omits required.
            /// </summary>
            public bool required { get; set; }
            public string style { get; set; }
            public bool explode { get; set; }
            public string type { get; set; }
            public AdditionalProperties additionalProperties { get; set; }
            public AlertArea AlertArea { get; set; }
            public AlertCertainty AlertCertainty { get; set; }
            public AlertCode AlertCode { get; set; }
            public AlertEventName AlertEventName { get; set; }
            public AlertMessageType AlertMessageType { get; set; }
            public AlertPoint AlertPoint { get; set; }
            public AlertRegion AlertRegion { get; set; }
            public AlertRegionType AlertRegionType { get; set; }
            public AlertSeverity AlertSeverity { get; set; }
            public AlertStatus AlertStatus { get; set; }
            public AlertUrgency AlertUrgency { get; set; }
            public AlertZone AlertZone { get; set; }
            public ATSUIdentifier ATSUIdentifier { get; set; }
            public Date Date { get; set; }
            public GridpointForecastFeatureFlags GridpointForecastFeatureFlags { get; set; }
            public GridpointForecastUnits GridpointForecastUnits { get; set; }
            public GridpointWFO GridpointWFO { get; set; }
            public GridpointX GridpointX { get; set; }
            public GridpointY GridpointY { get; set; }
            public Limit Limit { get; set; }
            public NWSCenterWeatherServiceUnitId NWSCenterWeatherServiceUnitId { get; set; }
            public NWSOfficeId NWSOfficeId { get; set; }
            /// <summary>
            /// The member name differs from its class: the JSON key NWSZoneId binds to class
            /// NWSZoneId2.
            /// </summary>
            public NWSZoneId2 NWSZoneId { get; set; }
            public ObservationStationId ObservationStationId { get; set; }
            public PaginationCursor PaginationCursor { get; set; }
            public PathPoint PathPoint { get; set; }
            public QueryDate QueryDate { get; set; }
            public QueryStartTime QueryStartTime { get; set; }
            public QueryEndTime QueryEndTime { get; set; }
            public SigmetSequenceNumber SigmetSequenceNumber { get; set; }
            public Time Time { get; set; }
        }
        /// <summary>
        /// Array schema with XML naming for parameter entries written as XML.
        /// </summary>
        public class Parameter64
        {
            public string type { get; set; }
            public Items items { get; set; }
            public Xml xml { get; set; }
        }
        public class ParentOrganization
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        /// <summary>
        /// Parameter for the point placeholder of the points paths, with its value schema in
        /// schema.
        /// </summary>
        public class PathPoint
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Paths object: each member is bound to one path template by its attribute, and the
        /// attribute text must match the document's key, placeholders and commas included. A path
        /// in the JSON without a matching attribute is not captured, and member order here plays no
        /// part in binding.
        /// </summary>
        public class Paths
        {
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts")]
            public Alerts alerts { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts/active")]
            public AlertsActive alertsactive { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts/active/count")]
            public AlertsActiveCount alertsactivecount { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts/active/zone/{zoneId}")]
            public AlertsActiveZoneZoneId alertsactivezonezoneId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts/active/area/{area}")]
            public AlertsActiveAreaArea alertsactiveareaarea { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts/active/region/{region}")]
            public AlertsActiveRegionRegion alertsactiveregionregion { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts/types")]
            public AlertsTypes alertstypes { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/alerts/{id}")]
            public AlertsId alertsid { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/aviation/cwsus/{cwsuId}")]
            public AviationCwsusCwsuId aviationcwsuscwsuId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/aviation/cwsus/{cwsuId}/cwas")]
            public AviationCwsusCwsuIdCwas aviationcwsuscwsuIdcwas { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/aviation/cwsus/{cwsuId}/cwas/{date}/{sequence}")]
            public AviationCwsusCwsuIdCwasDateSequence aviationcwsuscwsuIdcwasdatesequence { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/aviation/sigmets")]
            public AviationSigmets aviationsigmets { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/aviation/sigmets/{atsu}")]
            public AviationSigmetsAtsu aviationsigmetsatsu { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/aviation/sigmets/{atsu}/{date}")]
            public AviationSigmetsAtsuDate aviationsigmetsatsudate { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/aviation/sigmets/{atsu}/{date}/{time}")]
            public AviationSigmetsAtsuDateTime aviationsigmetsatsudatetime { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/glossary")]
            public Glossary glossary { get; set; }
            /// <summary>
            /// The comma between {x} and {y} is part of the key and must stay in the attribute text
            /// for the entry to bind.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("/gridpoints/{wfo}/{x},{y}")]
            public GridpointsWfoXY gridpointswfoxy { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/gridpoints/{wfo}/{x},{y}/forecast")]
            public GridpointsWfoXYForecast gridpointswfoxyforecast { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/gridpoints/{wfo}/{x},{y}/forecast/hourly")]
            public GridpointsWfoXYForecastHourly gridpointswfoxyforecasthourly { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/gridpoints/{wfo}/{x},{y}/stations")]
            public GridpointsWfoXYStations gridpointswfoxystations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/icons/{set}/{timeOfDay}/{first}")]
            public IconsSetTimeOfDayFirst iconssettimeOfDayfirst { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/icons/{set}/{timeOfDay}/{first}/{second}")]
            public IconsSetTimeOfDayFirstSecond iconssettimeOfDayfirstsecond { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/icons")]
            public Icons icons { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/thumbnails/satellite/{area}")]
            public ThumbnailsSatelliteArea thumbnailssatellitearea { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/stations/{stationId}/observations")]
            public StationsStationIdObservations stationsstationIdobservations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/stations/{stationId}/observations/latest")]
            public StationsStationIdObservationsLatest stationsstationIdobservationslatest { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/stations/{stationId}/observations/{time}")]
            public StationsStationIdObservationsTime stationsstationIdobservationstime { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/stations/{stationId}/tafs")]
            public StationsStationIdTafs stationsstationIdtafs { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/stations/{stationId}/tafs/{date}/{time}")]
            public StationsStationIdTafsDateTime stationsstationIdtafsdatetime { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/stations")]
            public Stations stations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/stations/{stationId}")]
            public StationsStationId stationsstationId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/offices/{officeId}")]
            public OfficesOfficeId officesofficeId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/offices/{officeId}/headlines/{headlineId}")]
            public OfficesOfficeIdHeadlinesHeadlineId officesofficeIdheadlinesheadlineId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/offices/{officeId}/headlines")]
            public OfficesOfficeIdHeadlines officesofficeIdheadlines { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/points/{point}")]
            public PointsPoint pointspoint { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/points/{point}/stations")]
            public PointsPointStations pointspointstations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/radar/servers")]
            public RadarServers radarservers { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/radar/servers/{id}")]
            public RadarServersId radarserversid { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/radar/stations")]
            public RadarStations radarstations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/radar/stations/{stationId}")]
            public RadarStationsStationId radarstationsstationId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/radar/stations/{stationId}/alarms")]
            public RadarStationsStationIdAlarms radarstationsstationIdalarms { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/radar/queues/{host}")]
            public RadarQueuesHost radarqueueshost { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/radar/profilers/{stationId}")]
            public RadarProfilersStationId radarprofilersstationId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products")]
            public Products products { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products/locations")]
            public ProductsLocations productslocations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products/types")]
            public ProductsTypes productstypes { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products/{productId}")]
            public ProductsProductId productsproductId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products/types/{typeId}")]
            public ProductsTypesTypeId productstypestypeId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products/types/{typeId}/locations")]
            public ProductsTypesTypeIdLocations productstypestypeIdlocations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products/locations/{locationId}/types")]
            public ProductsLocationsLocationIdTypes productslocationslocationIdtypes { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/products/types/{typeId}/locations/{locationId}")]
            public ProductsTypesTypeIdLocationsLocationId productstypestypeIdlocationslocationId { get; set; }
            /// <summary>
            /// The literal /zones key binds to Zones2, because the name Zones belongs to the schema
            /// class used by Properties.zones.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("/zones")]
            public Zones2 zones { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/zones/{type}")]
            public ZonesType zonestype { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/zones/{type}/{zoneId}")]
            public ZonesTypeZoneId zonestypezoneId { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/zones/{type}/{zoneId}/forecast")]
            public ZonesTypeZoneIdForecast zonestypezoneIdforecast { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/zones/forecast/{zoneId}/observations")]
            public ZonesForecastZoneIdObservations zonesforecastzoneIdobservations { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("/zones/forecast/{zoneId}/stations")]
            public ZonesForecastZoneIdStations zonesforecastzoneIdstations { get; set; }
        }
        /// <summary>
        /// Array schema for the forecast periods, each period's schema in items.
        /// </summary>
        public class Periods
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// String schema with a pattern; format, pattern and nullable are stored only.
        /// </summary>
        public class Phenomenon
        {
            public string pattern { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// Object schema for a point; its fields such as forecast, forecastHourly and
        /// relativeLocation are members of Properties.
        /// </summary>
        public class Point
        {
            public string type { get; set; }
            public Properties properties { get; set; }
        }
        public class PointGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class PointJsonLd
        {
            public List<AllOf> allOf { get; set; }
        }
        /// <summary>
        /// Path items for the points templates carry the point placeholder in path-level
        /// parameters.
        /// </summary>
        public class PointsPoint
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class PointsPointStations
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        /// <summary>
        /// pattern holds the regular expression for point text and is only stored.
        /// </summary>
        public class PointString
        {
            public string pattern { get; set; }
            public string type { get; set; }
        }
        /// <summary>
        /// String schema with XML naming for a polygon written as text.
        /// </summary>
        public class Polygon
        {
            public string type { get; set; }
            public Xml xml { get; set; }
        }
        public class PostalCode
        {
            public string type { get; set; }
        }
        public class PrecipitationLast3Hours
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class PrecipitationLast6Hours
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class PrecipitationLastHour
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Array schema of weather phenomena, element schema in items.
        /// </summary>
        public class PresentWeather
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        public class ProbabilityOfPrecipitation
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Object schema for an error body. required names the fields that must appear, and
        /// additionalProperties as bool reads false both when forbidden and when unstated.
        /// </summary>
        public class ProblemDetail
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }            
            public string description { get; set; }
            public bool additionalProperties { get; set; }
        }
        public class ProductCode
        {
            public string type { get; set; }
        }
        public class ProductName
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Path items for the products templates below follow the same get plus optional path-level
        /// parameters layout.
        /// </summary>
        public class Products
        {
            public Get get { get; set; }
        }
        public class ProductsLocations
        {
            public Get get { get; set; }
        }
        public class ProductsLocationsLocationIdTypes
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ProductsProductId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ProductsTypes
        {
            public Get get { get; set; }
        }
        public class ProductsTypesTypeId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ProductsTypesTypeIdLocations
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ProductsTypesTypeIdLocationsLocationId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ProductText
        {
            public string type { get; set; }
        }
        /// <summary>
        /// The properties map of a schema, modelled as one class with a member for every property
        /// name any schema in the document uses. A given instance fills only the keys its schema
        /// defines and leaves the rest null. It nests through its own properties member and through
        /// Items, so object schemas recurse to any depth.
        /// </summary>
        public class Properties
        {
            public Total total { get; set; }
            public Land land { get; set; }
            public Marine marine { get; set; }
            public Regions regions { get; set; }
            public Areas areas { get; set; }
            public Zones zones { get; set; }
            public Title title { get; set; }
            public Updated updated { get; set; }
            public Pagination pagination { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public Features features { get; set; }
            /// <summary>
            /// Self-reference: a property that is itself an object schema lists its fields here as
            /// another Properties.
            /// </summary>
            public Properties properties { get; set; }
            /// <summary>
            /// Keys beginning with @ are JSON-LD names; no C# identifier can start with @ as part
            /// of its name, so the attribute gives the exact key.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("@context")]
            public Context context { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("@graph")]
            public Graph graph { get; set; }
            public Published published { get; set; }
            public Author author { get; set; }
            public Summary summary { get; set; }
            /// <summary>
            /// @ escapes the keyword event; the JSON key is plain event and binds by name.
            /// </summary>
            public Event @event { get; set; }
            public Sent sent { get; set; }
            public Effective effective { get; set; }
            public Expires expires { get; set; }
            public Status status { get; set; }
            public MsgType msgType { get; set; }
            public Category category { get; set; }
            public Urgency urgency { get; set; }
            public Severity severity { get; set; }
            public Certainty certainty { get; set; }
            public AreaDesc areaDesc { get; set; }
            public Polygon polygon { get; set; }
            public Geocode geocode { get; set; }
            /// <summary>
            /// A property schema named parameter, typed as a single Parameter; parameters further
            /// down uses the same class.
            /// </summary>
            public Parameter parameter { get; set; }
            public Name name { get; set; }
            public EventTypes eventTypes { get; set; }
            public ValueName valueName { get; set; }
            public Value value { get; set; }
            public Generator generator { get; set; }
            public Entry entry { get; set; }
            public IssueTime issueTime { get; set; }
            public Cwsu cwsu { get; set; }
            public Sequence sequence { get; set; }
            public Start start { get; set; }
            public End end { get; set; }
            public ObservedProperty observedProperty { get; set; }
            public Text text { get; set; }
            public Coordinates coordinates { get; set; }
            public Bbox bbox { get; set; }
            public Glossary2 glossary { get; set; }
            public Geometry geometry { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("@id")]
            public Id id { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("@type")]
            public Type type { get; set; }
            public UpdateTime updateTime { get; set; }
            public ValidTimes validTimes { get; set; }
            public Elevation elevation { get; set; }
            public ForecastOffice forecastOffice { get; set; }
            public GridId gridId { get; set; }
            public GridX gridX { get; set; }
            public GridY gridY { get; set; }
            public Weather weather { get; set; }
            public Hazards hazards { get; set; }
            public Values values { get; set; }
            public ValidTime validTime { get; set; }
            public Coverage coverage { get; set; }
            public Intensity intensity { get; set; }
            public Visibility visibility { get; set; }
            public Attributes attributes { get; set; }
            public Phenomenon phenomenon { get; set; }
            public Significance significance { get; set; }
            /// <summary>
            /// Keeps the underscore of the JSON key, so it binds by name without an attribute.
            /// </summary>
            public EventNumber event_number { get; set; }
            public Term term { get; set; }
            public Definition definition { get; set; }            
            public Uom uom { get; set; }
            public Units units { get; set; }
            public ForecastGenerator forecastGenerator { get; set; }
            public GeneratedAt generatedAt { get; set; }
            public Periods periods { get; set; }
            public Number number { get; set; }
            public StartTime startTime { get; set; }
            public EndTime endTime { get; set; }
            public IsDaytime isDaytime { get; set; }
            public Temperature temperature { get; set; }
            public TemperatureUnit temperatureUnit { get; set; }
            public TemperatureTrend temperatureTrend { get; set; }
            public ProbabilityOfPrecipitation probabilityOfPrecipitation { get; set; }
            public Dewpoint dewpoint { get; set; }
            public RelativeHumidity relativeHumidity { get; set; }
            public WindSpeed windSpeed { get; set; }
            public WindGust windGust { get; set; }
            public WindDirection windDirection { get; set; }
            public Icon icon { get; set; }
            public ShortForecast shortForecast { get; set; }
            public DetailedForecast detailedForecast { get; set; }
            public Modifier modifier { get; set; }
            public RawString rawString { get; set; }
            public InVicinity inVicinity { get; set; }
            public Icons2 icons { get; set; }
            public Station station { get; set; }
            public Timestamp timestamp { get; set; }
            public RawMessage rawMessage { get; set; }
            public TextDescription textDescription { get; set; }
            public PresentWeather presentWeather { get; set; }
            public BarometricPressure barometricPressure { get; set; }
            public SeaLevelPressure seaLevelPressure { get; set; }
            public MaxTemperatureLast24Hours maxTemperatureLast24Hours { get; set; }
            public MinTemperatureLast24Hours minTemperatureLast24Hours { get; set; }
            public PrecipitationLastHour precipitationLastHour { get; set; }
            public PrecipitationLast3Hours precipitationLast3Hours { get; set; }
            public PrecipitationLast6Hours precipitationLast6Hours { get; set; }
            public WindChill windChill { get; set; }
            public HeatIndex heatIndex { get; set; }
            public CloudLayers cloudLayers { get; set; }
            /// <summary>
            /// @ escapes the keyword base; the JSON key is plain base.
            /// </summary>
            public Base @base { get; set; }
            public Amount amount { get; set; }
            public StationIdentifier stationIdentifier { get; set; }
            public TimeZone timeZone { get; set; }
            public Forecast forecast { get; set; }
            public County county { get; set; }
            public FireWeatherZone fireWeatherZone { get; set; }
            public Description description { get; set; }
            public ObservationStations observationStations { get; set; }
            public Address address { get; set; }
            public Telephone telephone { get; set; }
            public FaxNumber faxNumber { get; set; }
            public Email email { get; set; }
            public SameAs sameAs { get; set; }
            public NwsRegion nwsRegion { get; set; }
            public ParentOrganization parentOrganization { get; set; }
            public ResponsibleCounties responsibleCounties { get; set; }
            public ResponsibleForecastZones responsibleForecastZones { get; set; }
            public ResponsibleFireZones responsibleFireZones { get; set; }
            public ApprovedObservationStations approvedObservationStations { get; set; }
            public StreetAddress streetAddress { get; set; }
            public AddressLocality addressLocality { get; set; }
            public AddressRegion addressRegion { get; set; }
            public PostalCode postalCode { get; set; }
            public Office office { get; set; }
            public Important important { get; set; }
            public IssuanceTime issuanceTime { get; set; }            
            public Link link { get; set; }
            /// <summary>
            /// Uses the same Content class as responses, whose plain type member lets it act as a
            /// property schema here.
            /// </summary>
            public Content content { get; set; }
            public AffectedZones affectedZones { get; set; }
            public References references { get; set; }
            public Onset onset { get; set; }
            public Ends ends { get; set; }
            public MessageType messageType { get; set; }
            public Sender sender { get; set; }
            public SenderName senderName { get; set; }
            public Headline headline { get; set; }
            public Instruction instruction { get; set; }
            public Response response { get; set; }
            public Parameter parameters { get; set; }
            public Next next { get; set; }
            public Cwa cwa { get; set; }
            public ForecastHourly forecastHourly { get; set; }
            public ForecastGridData forecastGridData { get; set; }
            public RelativeLocation relativeLocation { get; set; }
            public ForecastZone forecastZone { get; set; }
            public RadarStation radarStation { get; set; }
            public Detail detail { get; set; }
            public Instance instance { get; set; }
            public CorrelationId correlationId { get; set; }
            public MaxValue maxValue { get; set; }
            public MinValue minValue { get; set; }
            public UnitCode unitCode { get; set; }
            public QualityControl qualityControl { get; set; }
            public City city { get; set; }
            public State state { get; set; }
            public Distance distance { get; set; }
            public Bearing bearing { get; set; }
            /// <summary>
            /// Upper-case member names match the upper-case keys UGC and SAME directly.
            /// </summary>
            public UGC UGC { get; set; }
            public SAME SAME { get; set; }
            public Fir fir { get; set; }
            public Atsu atsu { get; set; }
            public WmoCollectiveId wmoCollectiveId { get; set; }
            public IssuingOffice issuingOffice { get; set; }
            public ProductCode productCode { get; set; }
            public ProductName productName { get; set; }
            public ProductText productText { get; set; }
            public Locations locations { get; set; }
            public Identifier identifier { get; set; }
            public EffectiveDate effectiveDate { get; set; }
            public ExpirationDate expirationDate { get; set; }
            public GridIdentifier gridIdentifier { get; set; }
            public AwipsLocationIdentifier awipsLocationIdentifier { get; set; }
            public ForecastOffices forecastOffices { get; set; }
            public Zone zone { get; set; }
        }
        public class Published
        {
            public string type { get; set; }
            public Xml xml { get; set; }
        }
        public class QualityControl
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Object schema for a value with unit and bounds; fields such as value, maxValue,
        /// minValue, unitCode and qualityControl are members of Properties.
        /// </summary>
        public class QuantitativeValue
        {
            public string type { get; set; }
            public Properties properties { get; set; }
            public string description { get; set; }
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Query parameter for a date filter; QueryEndTime and QueryStartTime below share this
        /// layout.
        /// </summary>
        public class QueryDate
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        public class QueryEndTime
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        public class QueryStartTime
        {
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Path items for the radar templates follow the same get plus optional path-level
        /// parameters layout.
        /// </summary>
        public class RadarProfilersStationId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class RadarQueuesHost
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class RadarServers
        {
            public Get get { get; set; }
        }
        public class RadarServersId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        /// <summary>
        /// String schema that may be null; nullable reads false when absent.
        /// </summary>
        public class RadarStation
        {
            public string type { get; set; }
            public bool nullable { get; set; }
        }
        public class RadarStations
        {
            public Get get { get; set; }
        }
        public class RadarStationsStationId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class RadarStationsStationIdAlarms
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class RawMessage
        {
            public string type { get; set; }
        }
        public class RawString
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Array schema of referenced items, each element's schema in items.
        /// </summary>
        public class References
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Schema that accepts any alternative listed in oneOf.
        /// </summary>
        public class RegionCode
        {
            public List<OneOf> oneOf { get; set;}
        }
        public class Regions
        {
            public string type { get; set; }
            public string description { get; set; }
            public AdditionalProperties additionalProperties { get; set; }
        }
        public class RelativeHumidity
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Schema that accepts any alternative in oneOf. The object layout with type and properties
        /// is the separate class RelativeLocation2.
        /// </summary>
        public class RelativeLocation
        {
            public List<OneOf> oneOf { get; set; }
        }
        public class RelativeLocation2
        {
            public string type { get; set; }
            public Properties properties { get; set; }
        }
        public class RelativeLocationGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class RelativeLocationJsonLd
        {
            public List<AllOf> allOf { get; set; }
        }
        /// <summary>
        /// Header object bound through Headers.RequestId; ServerId below has the same layout.
        /// </summary>
        public class RequestId
        {
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Enum schema reached through Properties.response; it is unrelated to Responses, which
        /// maps status codes.
        /// </summary>
        public class Response
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Two roles. Under Get.responses it maps status codes, with 200 and 301 bound by attribute
        /// and default by name. Under Components.responses it maps response names (AlertCollection,
        /// Error and so on) to inline response objects. Any other status code has no member.
        /// </summary>
        public class Responses
        {
            /// <summary>
            /// The JSON keys are digit strings and a C# member name cannot start with a digit,
            /// hence the attribute.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("200")]
            public SuccessResponse SuccessResponse { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("301")]
            public MovedPermanentlyResponse MovedPermanentlyResponse { get; set; }            
            public Default @default { get; set; }
            public AlertCollection AlertCollection { get; set; }
            public Error Error { get; set; }
            public GridpointForecast GridpointForecast { get; set; }
            public Observation Observation { get; set; }
            public ObservationCollection ObservationCollection { get; set; }
            public ObservationStationCollection ObservationStationCollection { get; set; }
        }
        /// <summary>
        /// Array schema of county references; the fire-zone and forecast-zone lists below have the
        /// same layout.
        /// </summary>
        public class ResponsibleCounties
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        public class ResponsibleFireZones
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        public class ResponsibleForecastZones
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        /// <summary>
        /// Top of the document: openapi holds the specification version string, servers lists base
        /// URLs, paths and components hold the API description, and security names the required
        /// schemes. Deserializing the whole JSON document into Root fills every other class by
        /// walking down these members.
        /// </summary>
        public class Root
        {
            public string openapi { get; set; }
            public Info info { get; set; }
            public List<Server> servers { get; set; }
            public Paths paths { get; set; }
            public Components components { get; set; }
            /// <summary>
            /// Each entry maps a scheme name to its scopes; only a scheme named userAgent has a
            /// member.
            /// </summary>
            public List<Security> security { get; set; }
            public ExternalDocs externalDocs { get; set; }
        }
        /// <summary>
        /// Array schema of codes, element schema in items.
        /// </summary>
        public class SAME
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        public class SameAs
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        public class Schema
        {
            public string type { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public Items items { get; set; }
            public List<string> @enum { get; set; }
            public int minimum { get; set; }
            public int maximum { get; set; }
            public int @default { get; set; }
            public string format { get; set; }            
            public Properties properties { get; set; }
            public List<AnyOf> anyOf { get; set; }
            public List<string> required { get; set; }
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// components.schemas as a class: each member name equals a schema name in the document and
        /// binds by that name. The target of a $ref string such as #/components/schemas/Alert is
        /// found by reading the member of that name, and nothing here resolves it. Schema names
        /// without a member have nowhere to bind.
        /// </summary>
        public class Schemas
        {
            public Alert Alert { get; set; }
            public AlertCollection AlertCollection { get; set; }
            public AlertCollectionGeoJson AlertCollectionGeoJson { get; set; }
            public AlertCollectionJsonLd AlertCollectionJsonLd { get; set; }
            public AlertCap AlertCap { get; set; }
            public AlertGeoJson AlertGeoJson { get; set; }
            public AlertJsonLd AlertJsonLd { get; set; }
            public AlertId AlertId { get; set; }
            public AlertCertainty AlertCertainty { get; set; }
            public AlertMessageType AlertMessageType { get; set; }
            public AlertSeverity AlertSeverity { get; set; }
            public AlertStatus AlertStatus { get; set; }
            public AlertUrgency AlertUrgency { get; set; }
            public AlertAtomEntry AlertAtomEntry { get; set; }
            public AlertXMLParameter AlertXMLParameter { get; set; }
            public AlertAtomFeed AlertAtomFeed { get; set; }
            public AreaCode AreaCode { get; set; }
            public ATSUIdentifier ATSUIdentifier { get; set; }
            public BinaryFile BinaryFile { get; set; }
            public CenterWeatherAdvisoryCollectionGeoJson CenterWeatherAdvisoryCollectionGeoJson { get; set; }

            public CenterWeatherAdvisoryGeoJson CenterWeatherAdvisoryGeoJson { get; set; }

            public CenterWeatherAdvisory CenterWeatherAdvisory { get; set; }

            public CenterWeatherServiceUnitJsonLd CenterWeatherServiceUnitJsonLd { get; set; }

            public Date Date { get; set; }

            public GeometryString GeometryString { get; set; }

            public GeoJsonBoundingBox GeoJsonBoundingBox { get; set; }

            public GeoJsonCoordinate GeoJsonCoordinate { get; set; }

            public GeoJsonGeometry GeoJsonGeometry { get; set; }

            public GeoJsonFeature GeoJsonFeature { get; set; }

            public GeoJsonFeatureCollection GeoJsonFeatureCollection { get; set; }

            public GeoJsonLineString GeoJsonLineString { get; set; }

            public GeoJsonPolygon GeoJsonPolygon { get; set; }

            public Gridpoint Gridpoint { get; set; }

            public GridpointQuantitativeValueLayer GridpointQuantitativeValueLayer { get; set; }

            public GridpointGeoJson GridpointGeoJson { get; set; }

            public GridpointJsonLd GridpointJsonLd { get; set; }

            public GridpointForecast GridpointForecast { get; set; }

            public GridpointForecastPeriod GridpointForecastPeriod { get; set; }

            public GridpointForecastUnits GridpointForecastUnits { get; set; }

            public GridpointForecastGeoJson GridpointForecastGeoJson { get; set; }

            public GridpointForecastJsonLd GridpointForecastJsonLd { get; set; }

            public ISO8601Duration ISO8601Duration { get; set; }

            public ISO8601Interval ISO8601Interval { get; set; }

            public JsonLdContext JsonLdContext { get; set; }

            public LandRegionCode LandRegionCode { get; set; }

            public MarineAreaCode MarineAreaCode { get; set; }

            public MarineRegionCode MarineRegionCode { get; set; }

            public MetarPhenomenon MetarPhenomenon { get; set; }

            public MetarSkyCoverage MetarSkyCoverage { get; set; }

            public NWSCenterWeatherServiceUnitId NWSCenterWeatherServiceUnitId { get; set; }

            public NWSForecastOfficeId NWSForecastOfficeId { get; set; }

            public NWSNationalHQId NWSNationalHQId { get; set; }

            public NWSOfficeId NWSOfficeId { get; set; }

            public NWSRegionalHQId NWSRegionalHQId { get; set; }

            public NWSZoneID NWSZoneID { get; set; }

            public NWSZoneType NWSZoneType { get; set; }

            public Observation Observation { get; set; }

            public ObservationGeoJson ObservationGeoJson { get; set; }

            public ObservationJsonLd ObservationJsonLd { get; set; }

            public ObservationCollectionGeoJson ObservationCollectionGeoJson { get; set; }

            public ObservationCollectionJsonLd ObservationCollectionJsonLd { get; set; }

            public ObservationStation ObservationStation { get; set; }

            public ObservationStationGeoJson ObservationStationGeoJson { get; set; }

            public ObservationStationJsonLd ObservationStationJsonLd { get; set; }

            public ObservationStationCollectionGeoJson ObservationStationCollectionGeoJson { get; set; }

            public ObservationStationCollectionJsonLd ObservationStationCollectionJsonLd { get; set; }

            public Office Office { get; set; }

            public OfficeHeadline OfficeHeadline { get; set; }

            public OfficeHeadlineCollection OfficeHeadlineCollection { get; set; }

            public PaginationInfo PaginationInfo { get; set; }

            public Point Point { get; set; }

            public PointGeoJson PointGeoJson { get; set; }

            public PointJsonLd PointJsonLd { get; set; }

            public PointString PointString { get; set; }

            public ProblemDetail ProblemDetail { get; set; }

            public QuantitativeValue QuantitativeValue { get; set; }

            public RegionCode RegionCode { get; set; }

            public RelativeLocation RelativeLocation { get; set; }

            public RelativeLocationGeoJson RelativeLocationGeoJson { get; set; }

            public RelativeLocationJsonLd RelativeLocationJsonLd { get; set; }

            public Sigmet Sigmet { get; set; }

            public SigmetCollectionGeoJson SigmetCollectionGeoJson { get; set; }

            public SigmetGeoJson SigmetGeoJson { get; set; }

            public SigmetSequenceNumber SigmetSequenceNumber { get; set; }

            public StateTerritoryCode StateTerritoryCode { get; set; }

            public TextProduct TextProduct { get; set; }

            public TextProductCollection TextProductCollection { get; set; }

            public TextProductTypeCollection TextProductTypeCollection { get; set; }

            public TextProductLocationCollection TextProductLocationCollection { get; set; }

            public Time Time { get; set; }

            public UnitOfMeasure UnitOfMeasure { get; set; }

            public Zone Zone { get; set; }

            public ZoneGeoJson ZoneGeoJson { get; set; }

            public ZoneJsonLd ZoneJsonLd { get; set; }

            public ZoneCollectionGeoJson ZoneCollectionGeoJson { get; set; }

            public ZoneCollectionJsonLd ZoneCollectionJsonLd { get; set; }

            public ZoneForecast ZoneForecast { get; set; }

            public ZoneForecastGeoJson ZoneForecastGeoJson { get; set; }
            public ZoneForecastJsonLd ZoneForecastJsonLd { get; set; }
        }
        public class SeaLevelPressure
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }

        /// <summary>
        /// Security requirement object. userAgent lists scope values as object, so each element
        /// arrives as whatever value type Json.NET reads from the JSON.
        /// </summary>
        public class Security
        {
            public List<object> userAgent { get; set; }
        }

        /// <summary>
        /// Only the userAgent scheme of components.securitySchemes has a member.
        /// </summary>
        public class SecuritySchemes
        {
            public UserAgent userAgent { get; set; }
        }

        /// <summary>
        /// String schema for the sender of an alert; SenderName below has the same layout.
        /// </summary>
        public class Sender
        {
            public string type { get; set; }
            public string description { get; set; }
        }

        public class SenderName
        {
            public string type { get; set; }
            public string description { get; set; }
        }

        /// <summary>
        /// Date-time schema with XML naming, laid out like Effective.
        /// </summary>
        public class Sent
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public Xml xml { get; set; }
        }

        /// <summary>
        /// minimum is an int that reads 0 when absent, and nullable reads false when absent.
        /// </summary>
        public class Sequence
        {
            public int minimum { get; set; }
            public string type { get; set; }            
            public bool nullable { get; set; }
        }
        /// <summary>
        /// One entry of Root.servers; url is kept as text and never combined with a path here.
        /// </summary>
        public class Server
        {
            public string url { get; set; }
            public string description { get; set; }
        }
        public class ServerId
        {
            public string description { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// Reached through Properties.severity; holds a $ref or an inline type, plus xml naming.
        /// </summary>
        public class Severity
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// String schema for the short forecast text of a period.
        /// </summary>
        public class ShortForecast
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Object schema for a sigmet; fields such as atsu, sequence, start and end are members of
        /// Properties.
        /// </summary>
        public class Sigmet
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        public class SigmetCollectionGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class SigmetGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        /// <summary>
        /// Two shapes: type serves Schemas.SigmetSequenceNumber, and name, in, required and schema
        /// serve Parameter.SigmetSequenceNumber.
        /// </summary>
        public class SigmetSequenceNumber
        {
            public string type { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public string description { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        /// <summary>
        /// String schema with a pattern that is stored only.
        /// </summary>
        public class Significance
        {
            public string pattern { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class Start
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        public class StartTime
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }
        /// <summary>
        /// Holds either an inline type or a oneOf of alternatives, whichever the JSON gives.
        /// </summary>
        public class State
        {
            public string type { get; set; }
            public List<OneOf> oneOf { get; set; }
        }
        /// <summary>
        /// Enum schema of code strings, with no description member.
        /// </summary>
        public class StateTerritoryCode
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
        }
        public class Station
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        public class StationIdentifier
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Path items for the station templates below follow the same get plus optional path-level
        /// parameters layout.
        /// </summary>
        public class Stations
        {
            public Get get { get; set; }
        }
        public class StationsStationId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class StationsStationIdObservations
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class StationsStationIdObservationsLatest
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class StationsStationIdObservationsTime
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        /// <summary>
        /// Path items for the tafs templates have only get, so their placeholders are defined in
        /// Get.parameters.
        /// </summary>
        public class StationsStationIdTafs
        {
            public Get get { get; set; }
        }
        public class StationsStationIdTafsDateTime
        {
            public Get get { get; set; }
        }
        /// <summary>
        /// Shared by two uses of Properties.status. One is an alert status given as a $ref or
        /// inline type with xml naming. The other is a numeric status with int minimum, maximum and
        /// example. The int members read 0 whenever the JSON omits them.
        /// </summary>
        public class Status
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public Xml xml { get; set; }
            public int maximum { get; set; }
            public int minimum { get; set; }
            public string description { get; set; }
            public int example { get; set; }
        }
        public class StreetAddress
        {
            public string type { get; set; }
        }
        /// <summary>
        /// String schema with XML naming that may be null.
        /// </summary>
        public class Summary
        {
            public string type { get; set; }
            public Xml xml { get; set; }
            public bool nullable { get; set; }
        }
        public class Telephone
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Either a $ref or a oneOf of alternatives with a description; each alternative is a OneOf
        /// entry.
        /// </summary>
        public class Temperature
        {
            public List<OneOf> oneOf { get; set; }
            public string description { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Enum schema that may be null; nullable reads false when absent.
        /// </summary>
        public class TemperatureTrend
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public bool nullable { get; set; }
        }
        /// <summary>
        /// Enum schema with a deprecated flag that reads false unless the JSON sets it.
        /// </summary>
        public class TemperatureUnit
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public bool deprecated { get; set; }
        }
        public class Term
        {
            public string type { get; set; }
            public string description { get; set; }
        }
        public class Text
        {
            public string type { get; set; }
        }
        public class TextDescription
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Object schema for a text product; productCode, productName and productText are members
        /// of Properties.
        /// </summary>
        public class TextProduct
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Collection schemas below share the object layout of TextProduct, with their own fields
        /// in properties.
        /// </summary>
        public class TextProductCollection
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        public class TextProductLocationCollection
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        public class TextProductTypeCollection
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Path item with the area placeholder defined in path-level parameters.
        /// </summary>
        public class ThumbnailsSatelliteArea
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        /// <summary>
        /// Two shapes: pattern, type and description serve Schemas.Time, and name, in, required and
        /// schema serve Parameter.Time. pattern is only stored.
        /// </summary>
        public class Time
        {
            public string pattern { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
            public bool required { get; set; }
            public Schema schema { get; set; }
        }
        public class Timestamp
        {
            public string type { get; set; }
            public string format { get; set; }
        }
        /// <summary>
        /// Inside NWS_AllModel this name refers to this nested class. It is an array-capable schema
        /// with items and format.
        /// </summary>
        public class TimeZone
        {
            public string type { get; set; }
            public string format { get; set; }
            public Items items { get; set; }
        }
        /// <summary>
        /// String schema with XML naming and a sample value in example.
        /// </summary>
        public class Title
        {
            public string type { get; set; }
            public string description { get; set; }
            public Xml xml { get; set; }
            public string example { get; set; }
        }
        /// <summary>
        /// Count schema whose minimum is an int that reads 0 when absent.
        /// </summary>
        public class Total
        {
            public int minimum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class Type
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public string @default { get; set; }
            public string example { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Enum schema of type and allowed values.
        /// </summary>
        public class Type11
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
        }
        public class UGC
        {
            public string type { get; set; }
            public Items items { get; set; }
            public string description { get; set; }
        }
        public class UnitCode
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Schema whose pattern holds the unit-code regular expression, stored only.
        /// </summary>
        public class UnitOfMeasure
        {
            public string pattern { get; set; }
            public string type { get; set; }
            public string description { get; set; }
        }
        public class Units
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class Uom
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Date-time schema with XML naming, laid out like Effective.
        /// </summary>
        public class Updated
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
            public Xml xml { get; set; }
        }
        public class UpdateTime
        {
            public string type { get; set; }
            public string format { get; set; }
            public string description { get; set; }
        }
        /// <summary>
        /// Reached through Properties.urgency; holds a $ref or an inline type, plus xml naming.
        /// </summary>
        public class Urgency
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
            public string type { get; set; }
            public Xml xml { get; set; }
        }
        /// <summary>
        /// Security scheme object: type, name and in describe how the scheme's value is sent, and
        /// they are only stored here.
        /// </summary>
        public class UserAgent
        {
            public string type { get; set; }
            public string description { get; set; }
            public string name { get; set; }
            public string @in { get; set; }
        }
        public class ValidTime
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class ValidTimes
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Array schema that may be null; items describes each element and nullable reads false
        /// when absent.
        /// </summary>
        public class Value
        {
            public string type { get; set; }
            public Items items { get; set; }
            public bool nullable { get; set; }
            public string description { get; set; }
        }
        public class ValueName
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Array schema for a layer's values, each element's schema in items.
        /// </summary>
        public class Values
        {
            public string type { get; set; }
            public Items items { get; set; }
        }
        public class Visibility
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Serves as either an object schema (required, properties) or an enum, and may be null.
        /// Which members fill depends on where the JSON uses it.
        /// </summary>
        public class Weather
        {
            public List<string> required { get; set; }
            public string type { get; set; }
            public Properties properties { get; set; }
            public List<string> @enum { get; set; }
            public bool nullable { get; set; }
        }
        public class WindChill
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Either a $ref or an inline enum with type and description.
        /// </summary>
        public class WindDirection
        {
            public List<string> @enum { get; set; }
            public string type { get; set; }
            public string description { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Either a $ref or a oneOf of alternatives; nullable reads false when absent.
        /// </summary>
        public class WindGust
        {
            public List<OneOf> oneOf { get; set; }
            public string description { get; set; }
            public bool nullable { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// Either a $ref or a oneOf of alternatives, with a description.
        /// </summary>
        public class WindSpeed
        {
            public List<OneOf> oneOf { get; set; }
            public string description { get; set; }
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class WmoCollectiveId
        {
            public string type { get; set; }
        }
        /// <summary>
        /// Response header entry holding only a $ref into components.headers; XRequestId and
        /// XServerId below share the layout.
        /// </summary>
        public class XCorrelationId
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class Xml
        {
            public string @namespace { get; set; }
            public string name { get; set; }
        }
        public class XRequestId
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class XServerId
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }

        /// <summary>
        /// Value of the x-url-content-negotiation-extensions key: the strings under json, cap and
        /// atom are each kept as plain text.
        /// </summary>
        public class XUrlContentNegotiationExtensions
        {
            public string json { get; set; }
            public string cap { get; set; }
            public string atom { get; set; }
        }
        /// <summary>
        /// Object schema for a zone; its fields arrive in properties, and additionalProperties
        /// reads false when unstated.
        /// </summary>
        public class Zone
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// String schema with format, separate from the object schema Zone.
        /// </summary>
        public class Zone2
        {
            public string type { get; set; }
            public string description { get; set; }
            public string format { get; set; }
        }
        /// <summary>
        /// allOf composition for a zone collection (see AllOf).
        /// </summary>
        public class ZoneCollectionGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class ZoneCollectionJsonLd
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public bool additionalProperties { get; set; }
        }
        /// <summary>
        /// Object schema for a zone forecast, with description and a bool additionalProperties.
        /// </summary>
        public class ZoneForecast
        {
            public string type { get; set; }
            public Properties properties { get; set; }            
            public string description { get; set; }
            public bool additionalProperties { get; set; }
        }
        public class ZoneForecastGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class ZoneForecastJsonLd
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        public class ZoneGeoJson
        {
            public List<AllOf> allOf { get; set; }
        }
        public class ZoneJsonLd
        {
            [Newtonsoft.Json.JsonPropertyAttribute("$ref")]
            public string @ref { get; set; }
        }
        /// <summary>
        /// This is the type of Properties.zones. Only type,
        /// description and additionalProperties bind; other keys are ignored.
        /// </summary>
        public class Zones
        {
            public string type { get; set; }
            public string description { get; set; }
            /// <summary>
            /// An object rather than a bool: it describes the schema of each value in the zones
            /// map.
            /// </summary>
            public AdditionalProperties additionalProperties { get; set; }
        }
        /// <summary>
        /// Path item for the literal /zones key, bound by Paths.zones.
        /// </summary>
        public class Zones2
        {
            public Get get { get; set; }
        }
        /// <summary>
        /// Path items for the zone templates below carry their placeholders, such as zoneId and
        /// type, in path-level parameters.
        /// </summary>
        public class ZonesForecastZoneIdObservations
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ZonesForecastZoneIdStations
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ZonesType
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ZonesTypeZoneId
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
        public class ZonesTypeZoneIdForecast
        {
            public Get get { get; set; }
            public List<Parameter> parameters { get; set; }
        }
    }
}
