/*
 * Links Revit elements to EB members by storing two string fields in extensible storage under one
 * fixed schema GUID. The constructor obtains that schema, and every read and write goes through
 * it.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace UpdateEBModel
{
    /// <summary>
    /// 在 Revit 元素的扩展存储中保存 EB 构件的 UniqueId 及其楼层的 Id
    /// </summary>
    public class ExtensionData
    {
        private static readonly Guid SchemaGuid = new Guid("6a1c33d2-5f0e-4b8e-9d67-2f6c0b1e8a41");
        private readonly Schema schema;

        public ExtensionData(Document doc)
        {
            // Looks the schema up first, so a later instance in the same session reuses the
            // registered schema instead of building it again.
            schema = Schema.Lookup(SchemaGuid);
            if (schema == null)
            {
                SchemaBuilder builder = new SchemaBuilder(SchemaGuid);
                builder.SetSchemaName("EBModelData");
                builder.AddSimpleField("UniqueId", typeof(string));
                builder.AddSimpleField("FloorId", typeof(string));
                schema = builder.Finish();
            }
        }

        /// <summary>
        /// 写入 EB 构件的 UniqueId 和楼层 Id
        /// </summary>
        public void AddFieldToElement(Element element, string uniqueId, string floorId)
        {
            // Each call makes a new entity; setting it replaces any entity of this schema already
            // on the element.
            Entity entity = new Entity(schema);
            entity.Set("UniqueId", uniqueId);
            entity.Set("FloorId", floorId);
            element.SetEntity(entity);
        }

        /// <summary>
        /// 读出 EB 构件的 UniqueId, 没有时为 null
        /// </summary>
        public string GetUniqueId(Element element)
        {
            Entity entity = element.GetEntity(schema);
            // An element that was never written to has no valid entity here, so the result is
            // null.
            return entity.IsValid() ? entity.Get<string>("UniqueId") : null;
        }
    }
}
