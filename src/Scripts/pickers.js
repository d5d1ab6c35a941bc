// picker script: see issue 5
