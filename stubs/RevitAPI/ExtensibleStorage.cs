// Stand-in for Revit's API, not Autodesk's code: plain extensible storage (schemas of named fields, entities on elements),
// written from what UpdateEBModel calls, so that the project runs without Revit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class SchemaBuilder
    {
        private readonly Guid guid;
        private readonly List<string> fields = new List<string>();
        private string schemaName;

        public SchemaBuilder(Guid guid)
        {
            this.guid = guid;
        }

        public void SetSchemaName(string schemaName) => this.schemaName = schemaName;

        /// <summary>
        /// The field type is ignored, so Entity.Set and Get take any value for the field; Revit
        /// instead checks the value's type against the declared field type and throws on a
        /// mismatch.
        /// </summary>
        public void AddSimpleField(string fieldName, Type fieldType) => fields.Add(fieldName);

        public Schema Finish() => Schema.Register(new Schema(guid, schemaName, fields));
    }

    /// <summary>
    /// 架构在整个程序中按 GUID 登记
    /// </summary>
    public class Schema
    {
        private static readonly ConcurrentDictionary<Guid, Schema> schemas = new ConcurrentDictionary<Guid, Schema>();

        internal Schema(Guid guid, string schemaName, List<string> fields)
        {
            GUID = guid;
            SchemaName = schemaName;
            Fields = fields;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }
        internal List<string> Fields { get; }

        public static Schema Lookup(Guid guid) => schemas.TryGetValue(guid, out Schema s) ? s : null;

        internal static Schema Register(Schema schema) => schemas.GetOrAdd(schema.GUID, schema);
    }

    public class Entity
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity()
        {
        }

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;

        public void Set<T>(string fieldName, T value)
        {
            if (!Schema.Fields.Contains(fieldName))
            {
                throw new ArgumentException("No such field: " + fieldName);
            }
            values[fieldName] = value;
        }

        public T Get<T>(string fieldName) => values.TryGetValue(fieldName, out object v) ? (T)v : default;
    }
}
