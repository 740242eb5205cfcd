/*
 * Stores a grid as a flat list of rows times columns cells, and can build a deep copy or a preset
 * that keeps the layout.
 */
using Oxen;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoNoteFieldTable : DrasavoNoteField
{
	private int _rows;
	private int _columns;

	private List<DrasavoNoteFieldTableCell> _cells = new List<DrasavoNoteFieldTableCell>();

	public DrasavoNoteFieldTable(string name, int rows, int columns) : base(name)
	{
		_cells = new List<DrasavoNoteFieldTableCell>();

		_rows = rows;
		_columns = columns;
		// Cells are added row by row, so cell (r, c) sits at index r * _columns + c. In a 2 by 3
		// table, cell (1, 2) is index 5.
		for(int i=0; i<_rows; i++)
		{
			for(int j=0; j<_columns; j++)
			{
				_cells.Add(new DrasavoNoteFieldTableCell());
			}
		}
	}

	public DrasavoNoteFieldTable(DrasavoNoteFieldTable other) : base(other.Name)
	{
		_rows = other._rows;
		_columns = other._columns;

		_cells = new List<DrasavoNoteFieldTableCell>();
		foreach(var cell in other._cells)
		{
			_cells.Add(new DrasavoNoteFieldTableCell(cell));
		}
	}

	/// <summary>
	/// Keeps the grid size and each cell's colour through the cell's own preset method, which
	/// leaves each cell's text empty.
	/// </summary>
	public void CreatePresetFromTableField(DrasavoNoteFieldTable c)
	{
		_rows = c._rows;
		_columns = c._columns;

		_cells = new List<DrasavoNoteFieldTableCell>();
		foreach(var cell in c._cells)
		{
			DrasavoNoteFieldTableCell newCell = new DrasavoNoteFieldTableCell();
			newCell.CreatePresetFromTextField(cell);
			_cells.Add(newCell);
		}
	}

	public override void ChangeLink(string oldLink, string newLink)
	{
		
	}
}
