/*
 * Dialog for adding or editing one data source variable. It can prefill from an existing variable,
 * and it keeps OK enabled only while the name and value are filled and the name uses allowed
 * characters. On OK it wraps the name in dollar signs and rejects names already taken. The caller
 * reads the result through DataSourceVariable after an Ok response.
 */
using System;
using System.Linq;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;

namespace Client.Windows
{
	public class EditDataSourceVariablesWindow : BaseModalDialog
	{
		[Builder.Object] private readonly Button butOk;
		[Builder.Object] private readonly Entry txtName;
		[Builder.Object] private readonly Entry txtValue;
		[Builder.Object] private readonly TextView txtDescription;

		/// <summary>
		/// Used only for the duplicate-name check; when null, IsExists returns false at once and
		/// skips the VariableManager check too.
		/// </summary>
		private readonly DataSourceVariable[] currentVariables;
		/// <summary>
		/// Null when adding; when editing, its own name is not counted as a duplicate.
		/// </summary>
		private readonly DataSourceVariable initVariable;

		public EditDataSourceVariablesWindow(DataSourceVariable[] currentVariables, DataSourceVariable dataSourceVariable = null) : this(currentVariables, BuilderHelper.CreateBuilder("Windows." + nameof(EditDataSourceVariablesWindow)), dataSourceVariable)
		{
		}

		private EditDataSourceVariablesWindow(DataSourceVariable[] currentVariables, Builder builder, DataSourceVariable dataSourceVariable = null) : base (builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.currentVariables = currentVariables;

			if (dataSourceVariable != null)
			{
				this.initVariable = dataSourceVariable;

				this.txtName.Text = this.initVariable.Name;
				this.txtDescription.Buffer.Text = this.initVariable.Description;
				this.txtValue.Text = this.initVariable.Value;
			}

			SetControlStates ();
		}

		/// <summary>
		/// Builds a new object on each read; the name and description are trimmed, but the value is
		/// kept exactly as typed.
		/// </summary>
		public DataSourceVariable DataSourceVariable => new DataSourceVariable
		{
			Name = this.txtName.Text.Trim(),
			Description = this.txtDescription.Buffer.Text.Trim(),
			Value = this.txtValue.Text
		};

		private bool IsExists(string name)
		{
			if (currentVariables == null)
				return false;

			// Case-insensitive under the current culture, so keeping the edited variable's own
			// name, in any letter case, is not a conflict.
			if (this.initVariable != null && String.Equals(this.initVariable.Name, name, StringComparison.CurrentCultureIgnoreCase))
				return false;

			foreach (var currentVariable in this.currentVariables)
			{
				if (String.Equals(currentVariable.Name, name, StringComparison.CurrentCultureIgnoreCase))
					return true;
			}

			// Built-in definitions are matched by exact case against the name with its surrounding
			// dollar signs removed.
			var variableNameOnly = txtName.Text.Trim('$');
			if (VariableManager.Variables.Any(definition => definition.Name == variableNameOnly))
				return true;

			return false;
		}

		private bool IsNameValid(string name)
		{
			foreach (var c in name)
			{
				// Only uppercase letters, digits, underscore and dollar sign pass; "MY_VAR" is
				// valid, while "my_var" or a name with spaces is not.
				if ("_$0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c) < 0)
					return false;
			}
			return true;
		}

		private void SetControlStates()
		{
			this.butOk.Sensitive = !String.IsNullOrEmpty(this.txtName.Text.Trim())
			                       && !String.IsNullOrEmpty(this.txtValue.Text.Trim()) && IsNameValid(this.txtName.Text);
		}

		private void OnTextChanged(object sender, EventArgs args)
		{
			SetControlStates();
		}

		private void OnOk(object sender, EventArgs args)
		{
			// Strips every dollar sign and wraps the rest in one pair, so "MY$VAR" becomes
			// "$MYVAR$" before the duplicate check.
			this.txtName.Text = "$" + this.txtName.Text.Replace("$", string.Empty) + "$";

			if (IsExists(this.txtName.Text))
			{
				UIManager.ShowErrorMessage(MsgResources.ThisNameAlreadyExists);
				return;
			}

			Respond(ResponseType.Ok);
			Hide();
		}
	}
}
