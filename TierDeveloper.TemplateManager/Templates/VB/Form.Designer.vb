<Global.Microsoft.VisualBasic.CompilerServices.DesignerGenerated()> _
Partial Class <%= filenamebase %>
    Inherits System.Windows.Forms.Form

    Private components As System.ComponentModel.IContainer

    Protected Overrides Sub Dispose(ByVal disposing As Boolean)
        If disposing AndAlso components IsNot Nothing Then
            components.Dispose()
        End If
        MyBase.Dispose(disposing)
    End Sub

    Private Sub InitializeComponent()
        components = New System.ComponentModel.Container()
        Me.Text = "<%= filenamebase %>"
    End Sub

End Class
