// Stand-in for the third-party SourceGrid library (not served by the package registry): the cell
// types of a virtual grid. A cell holds no value; its value model reads it from the CellContext.
namespace SourceGrid.Cells
{
	public interface ICellVirtual
	{
		Models.ModelContainer Model { get; }
	}
}

namespace SourceGrid.Cells.Models
{
	public interface IValueModel
	{
		object GetValue(CellContext cellContext);
		void SetValue(CellContext cellContext, object p_Value);
	}

	public class ModelContainer
	{
		public IValueModel ValueModel { get; private set; }

		public void AddModel(IValueModel model)
		{
			ValueModel = model;
		}
	}
}

namespace SourceGrid.Cells.Virtual
{
	public class CellVirtual : ICellVirtual
	{
		private readonly Models.ModelContainer model = new Models.ModelContainer();

		public Models.ModelContainer Model
		{
			get { return model; }
		}
	}

	/// <summary>A header cell, painted as a header.</summary>
	public class ColumnHeader : CellVirtual
	{
		public bool AutomaticSortEnabled { get; set; }
	}
}
