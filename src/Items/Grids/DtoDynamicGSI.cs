/*
 * Dynamic grid keyed by a DTO struct; its inner primary key length is the DTO's property count,
 * read from the data type the base constructor has already resolved.
 */
using Sellerix.ByteParser.DataTypes.Generic.DTO;
using Sellerix.Types.Interfaces;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class DtoDynamicGSI<TDTO, TR> : MultiKeyDynamicGSI<TDTO, TR>
        where TDTO : struct, IBaseDTO
        where TR : GridRowStorageItem
    {
        public sealed override byte InnerGridPrimaryKeyLength { get; }

        protected DtoDynamicGSI()
        {
            InnerGridPrimaryKeyLength = ((IBaseDTODataType)BaseDataType).PropertiesCount;
        }
    }
}
